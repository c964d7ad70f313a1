/// <summary>
/// Holds build identification values: release number, build date and commit.
/// </summary>
public static class Releases
{
	public static int releaseNumber = 42;

	public static string buildDate = "not-set";

	public static string buildCommit = "not-set";
}
