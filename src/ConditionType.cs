/// <summary>
/// Three condition kinds: LastHit, ButtonAction and MistakeCount, with the values 0 to 2.
/// </summary>
public enum ConditionType
{
    LastHit,
    ButtonAction,
    MistakeCount
}
