/// <summary>
/// An enum of level setting names with no values declared.
/// </summary>
public enum LevelSettingName
{
}
