/// <summary>
/// Holds the name of the current level in one shared static field.
/// </summary>
public static class SpeedrunValues
{
	public static string currentLevel;
}
