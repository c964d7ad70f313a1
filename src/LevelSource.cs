/// <summary>
/// Where a level is loaded from: internal, level select, external, cutscene or user paths.
/// </summary>
public enum LevelSource
{
	InternalPath,
	LevelSelect,
	ExternalPath,
	CutscenesPath,
	User
}
