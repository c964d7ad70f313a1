/// <summary>
/// Constant scene name strings, each equal to its own field name.
/// </summary>
public static class Scenes
{
	public const string scnLogo = "scnLogo";

	public const string scnMenu = "scnMenu";

	public const string scnLevelSelect = "scnLevelSelect";

	public const string scnGame = "scnGame";

	public const string scnEditor = "scnEditor";
}
