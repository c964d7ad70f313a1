/// <summary>
/// Whether a level has been passed or not.
/// </summary>
public enum LevelState
{
	Passed,
	NotPassed
}
