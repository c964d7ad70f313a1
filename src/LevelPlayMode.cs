/// <summary>
/// Whether a level plays in both modes or only in two-player mode.
/// </summary>
public enum LevelPlayMode
{
	BothModes,
	TwoPlayerOnly
}
