public enum LevelState
{
	Passed
}
