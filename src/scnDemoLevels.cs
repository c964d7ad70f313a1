/// <summary>
/// Lets a UI trigger pass a level string straight to the base GoToLevel.
/// </summary>
public class scnDemoLevels : scnBase
{
	public void GoToLevelTrigger(string level)
	{
		GoToLevel(level);
	}
}
