// Stand-in for Steamworks.NET (SteamAPI, SteamApps, SteamUtils): answers as when Steam is not running.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() => false;
	}

	public static class SteamUtils
	{
		public static bool IsSteamInBigPictureMode() => false;
	}

	public static class SteamApps
	{
		public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize)
		{
			pchName = "";
			return false;
		}
	}
}
