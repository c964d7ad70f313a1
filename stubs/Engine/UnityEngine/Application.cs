// Stand-in for UnityEngine.Application, Screen (Resolution), Cursor, QualitySettings, SystemInfo, StackTraceUtility and their enums: plain values, no window; the screen's size and mode are kept in the player prefs as the engine keeps them.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// Every message logged through Debug, and every exception the engine catches, as the engine sends them.
		public static event LogCallback logMessageReceived;

		static bool sendingLog;

		internal static void ClearLogHandlers() => logMessageReceived = null;

		internal static void SendLog(string condition, string stackTrace, LogType type)
		{
			if (sendingLog)
				return;
			sendingLog = true;
			try
			{
				logMessageReceived?.Invoke(condition, stackTrace, type);
			}
			finally
			{
				sendingLog = false;
			}
		}

		public static bool quitRequested;
		public static bool isEditor => false;
		public static bool isFocused = true;
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static string productName = "Game";
		public static string version = "1.0";
		/// <summary>
		/// Both paths lie under a UserData folder in the working directory and are created when
		/// read, unlike Unity's install data folder and per-user persistent folder.
		/// </summary>
		public static string dataPath => UserDataFolder("Data");
		public static string persistentDataPath => UserDataFolder(null);

		public static RuntimePlatform platform =>
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
			OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		static string UserDataFolder(string sub)
		{
			string path = Path.Combine(Directory.GetCurrentDirectory(), "UserData");
			if (sub != null)
				path = Path.Combine(path, sub);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void Quit()
		{
			// Only sets the flag; Unity's Application.Quit ends the player.
			quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only logs; Unity opens the address in the system browser.
			Debug.Log("OpenURL " + url);
		}
	}

	public struct RefreshRate
	{
		public uint numerator;
		public uint denominator;
		public double value => denominator == 0 ? 0 : (double)numerator / denominator;
		public override string ToString() => value.ToString("0.##");
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public RefreshRate refreshRateRatio;
		public override string ToString() => $"{width} x {height} @ {refreshRateRatio}Hz";
	}

	public struct DisplayInfo
	{
		public RefreshRate refreshRate;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static int sleepTimeout;
		public static FullScreenMode fullScreenMode = FullScreenMode.Windowed;
		static readonly RefreshRate rate = new RefreshRate { numerator = 60, denominator = 1 };

		public static bool fullScreen
		{
			get => fullScreenMode != FullScreenMode.Windowed;
			set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
		}

		/// <summary>
		/// Always 1920 by 1080 at 60 Hz, whatever SetResolution stored, where Unity reports the
		/// display's actual mode.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRateRatio = rate };
		public static Resolution[] resolutions => new[] { currentResolution };
		public static DisplayInfo mainWindowDisplayInfo => new DisplayInfo { refreshRate = rate };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
		}

		public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
		{
			// Size and mode change at once here, where Unity applies them when the current frame
			// ends.
			Screen.width = width;
			Screen.height = height;
			fullScreenMode = fullscreenMode;
			PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
			PlayerPrefs.SetInt("Screenmanager Fullscreen mode", (int)fullscreenMode);
		}

		// As the engine does at its start: the window size and mode the last run set.
		internal static void Restore()
		{
			width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
			height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
			fullScreenMode = (FullScreenMode)PlayerPrefs.GetInt("Screenmanager Fullscreen mode", (int)FullScreenMode.Windowed);
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class SystemInfo
	{
		public static int maxTextureSize = 16384;

		public static OperatingSystemFamily operatingSystemFamily =>
			OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows :
			OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Linux;
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => Environment.StackTrace;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, XboxOne = 27, Switch = 32,
		GameCoreXboxSeries = 36, GameCoreXboxOne = 37
	}

	public enum OperatingSystemFamily
	{
		Other, MacOSX, Windows, Linux
	}

	public enum FullScreenMode
	{
		ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed
	}

	public enum LogType
	{
		Error, Assert, Warning, Log, Exception
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Hindi, Unknown
	}
}
