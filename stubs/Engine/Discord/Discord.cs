// Stand-in for the Discord Game SDK (Discord, ActivityManager, UserManager, Activity...): no client is signed in, so no user ever arrives; the activity manager keeps the last activity set and writes it to the log.
using System;

namespace Discord
{
	public enum CreateFlags
	{
		Default,
		NoRequireDiscord
	}

	public enum Result
	{
		Ok,
		NotRunning
	}

	public class ResultException : Exception
	{
		public readonly Result Result;

		public ResultException(Result result) : base(result.ToString())
		{
			Result = result;
		}
	}

	public struct ActivityAssets
	{
		public string LargeImage;
		public string LargeText;
	}

	public struct Activity
	{
		public string State;
		public string Details;
		public ActivityAssets Assets;
	}

	public struct User
	{
		public long Id;
		public string Username;
	}

	public class ActivityManager
	{
		public delegate void UpdateActivityHandler(Result result);
		public delegate void ClearActivityHandler(Result result);

		public Activity? lastActivity;

		public void RegisterSteam(uint steamId)
		{
		}

		public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
		{
			lastActivity = activity;
			UnityEngine.Debug.Log("Discord activity: state \"" + activity.State + "\", details \"" + activity.Details + "\"");
			// Called at once here; the SDK calls it later, from RunCallbacks.
			callback(Result.Ok);
		}

		public void ClearActivity(ClearActivityHandler callback)
		{
			lastActivity = null;
			UnityEngine.Debug.Log("Discord activity cleared");
			callback(Result.Ok);
		}
	}

	public class UserManager
	{
		public delegate void CurrentUserUpdateHandler();

		public event CurrentUserUpdateHandler OnCurrentUserUpdate;

		/// <summary>
		/// Gives a default user here (Id 0, null name); the SDK throws ResultException while no
		/// user is known.
		/// </summary>
		public User GetCurrentUser() => default;
	}

	public class Discord : IDisposable
	{
		readonly ActivityManager activityManager = new ActivityManager();
		readonly UserManager userManager = new UserManager();

		public Discord(long clientId, ulong flags)
		{
		}

		public ActivityManager GetActivityManager() => activityManager;

		public UserManager GetUserManager() => userManager;

		public void RunCallbacks()
		{
		}

		public void Dispose()
		{
		}
	}
}
