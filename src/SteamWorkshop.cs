/// <summary>
/// Provides a workshop Initialize call that takes no action.
/// </summary>
public static class SteamWorkshop
{
	public static void Initialize()
	{
	}
}
