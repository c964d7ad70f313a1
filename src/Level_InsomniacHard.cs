/*
 * A LevelBase subclass with a static hasGlitched flag shared across all instances.
 */
using RDLevelEditor;

public class Level_InsomniacHard : LevelBase
{
	public static bool hasGlitched;

	public Level_InsomniacHard(RDLevelData data) : base(data)
	{
	}
}
