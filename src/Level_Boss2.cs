/*
 * A LevelBase subclass with a static passedCheckpoint flag shared across all instances.
 */
using RDLevelEditor;

public class Level_Boss2 : LevelBase
{
	public static bool passedCheckpoint;

	public Level_Boss2(RDLevelData data) : base(data)
	{
	}
}
