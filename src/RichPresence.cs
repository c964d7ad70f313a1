/// <summary>
/// Holds a static UserId that starts at -1.
/// </summary>
public static class RichPresence
{
	public static long UserId = -1;
}
