/*
 * Starts the Steamworks API through Setup and keeps whether that worked, so later Steam queries
 * run only after a successful start.
 */
using Steamworks;
using UnityEngine;

public static class SteamIntegration
{
	public static bool initialized;

	public static ulong userSteamID;

	/// <summary>
	/// Short-circuits to false before a successful Setup, so the Steam utility call is made only
	/// with an initialized API.
	/// </summary>
	public static bool IsSteamInBigPictureMode => initialized && SteamUtils.IsSteamInBigPictureMode();

	public static void Setup()
	{
		initialized = SteamAPI.Init();
	}

	public static void OpenConnection()
	{
		Debug.Log(initialized ? "Steam: connected" : "Steam: not running");
	}
}
