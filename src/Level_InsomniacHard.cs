public class Level_InsomniacHard : LevelBase
{
	public static bool hasGlitched;
}
