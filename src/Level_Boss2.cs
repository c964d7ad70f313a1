public class Level_Boss2 : LevelBase
{
	public static bool passedCheckpoint;
}
