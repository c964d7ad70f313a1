/// <summary>
/// Four beat kinds: Normal, ThirdSwing, QuarterSwing and Free, valued 0 to 3.
/// </summary>
public enum BeatType
{
    Normal,
    ThirdSwing,
    QuarterSwing,
    Free
}
