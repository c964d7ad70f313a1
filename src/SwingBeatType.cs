/// <summary>
/// Names the swing styles a classic beat can use, each with a fixed numeric value.
/// </summary>
public enum SwingBeatType
{
	Default = 0,
	Normal = 1,
	LegacySwinging = 3,
	Swinging = 4
}
