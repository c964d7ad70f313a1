using System;

public static class SteamIntegration
{
	public static bool initialized;

	public static ulong userSteamID;

	public static bool IsSteamInBigPictureMode => throw new NotImplementedException("gap");

	public static void Setup()
	{
		throw new NotImplementedException("gap");
	}

	public static void OpenConnection()
	{
		throw new NotImplementedException("gap");
	}
}
