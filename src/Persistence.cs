/*
 * Keeps every setting as a key-value pair in one in-memory dictionary that is read from and
 * written to settings.json in the app's persistent data folder. Load must run first, because it
 * reads the file and builds the arm skin table. The Get methods only read the dictionary and fall
 * back to their default when a key is absent, and the Set methods only change the dictionary.
 * Nothing reaches disk until SaveAll runs, or SetLevelRank runs with save set. Typed wrappers fix
 * each setting's key and default so callers never spell keys themselves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GDMiniJSON;
using UnityEngine;

public static class Persistence
{
	/// <summary>
	/// One JSON-backed dictionary bound to a file name; the file itself lives under DataPath.
	/// </summary>
	public class Prefs
	{
		public readonly string fileName;
		/// <summary>
		/// Holds whatever was set this session or parsed from the file, so one key may carry
		/// different runtime types before and after a reload. Get converts on the way out.
		/// </summary>
		public Dictionary<string, object> values = new Dictionary<string, object>();

		public Prefs(string fileName)
		{
			this.fileName = fileName;
		}

		/// <summary>
		/// Rebuilt on each access, so it always follows DataPath.
		/// </summary>
		public string FilePath => Path.Combine(DataPath, fileName);

		public void Load()
		{
			// Cleared first so that a missing or unreadable file leaves an empty dictionary and
			// every Get returns its default instead of stale values.
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
			{
				Debug.Log($"Persistence: no {fileName} yet, starting with defaults");
				return;
			}
			// Only a top-level JSON object is accepted; any other result, such as an array, falls
			// through to the warning below.
			if (Json.Deserialize(File.ReadAllText(FilePath)) is Dictionary<string, object> loaded)
			{
				values = loaded;
				return;
			}
			Debug.LogWarning($"Persistence: {fileName} could not be read, starting with defaults");
		}

		public void Save()
		{
			// Overwrites the whole file with the current dictionary; keys are not merged with what
			// is already on disk.
			File.WriteAllText(FilePath, Json.Serialize(values));
		}

		public T Get<T>(string key, T defaultValue)
		{
			// A missing key is the only case that yields the default. A present key that cannot
			// convert is not caught: a stored string "abc" read as int makes Convert.ChangeType
			// throw a FormatException.
			if (!values.TryGetValue(key, out object value))
			{
				return defaultValue;
			}
			// Enums pass through Convert.ToInt64, so both an enum object set this session and a
			// stored number become the enum. A stored 2 read as WindowMovement gives the member
			// whose value is 2.
			if (typeof(T).IsEnum)
			{
				return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
			}
			// Invariant culture keeps text-to-number conversion independent of the player's
			// locale, so "0.5" reads as one half everywhere.
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Set(string key, object value)
		{
			// Adds or replaces the entry; the value stays in memory until Save.
			values[key] = value;
		}
	}

	/// <summary>
	/// The only Prefs instance here; every static Get and Set call goes through it.
	/// </summary>
	public static Prefs generalPrefs = new Prefs("settings.json");
	/// <summary>
	/// Filled by Load with one row of two skins.
	/// </summary>
	public static ArmSkin[,] skins;
	public static int currentSlotIndex;

	public static string DataPath => Application.persistentDataPath;

	public static void Load()
	{
		generalPrefs.Load();
		// Built after the prefs so the table exists after every Load. Index [0,0] uses file name
		// armSkinP1 and [0,1] uses armSkinP2.
		skins = new ArmSkin[1, 2] { { new ArmSkin { fileName = "armSkinP1" }, new ArmSkin { fileName = "armSkinP2" } } };
	}

	public static void SaveAll()
	{
		// Call after a batch of Set calls to keep them across sessions.
		generalPrefs.Save();
	}

	static T Get<T>(string key, T defaultValue) => generalPrefs.Get(key, defaultValue);

	static void Set(string key, object value) => generalPrefs.Set(key, value);

	public static void GetCalibrationValues(out float calibrationV, out float calibrationI, out float calibrationIP2, out float latency)
	{
		// Each missing calibration value reads as RDCalibration.NotSet cast to float.
		calibrationV = Get("calibrationV", (float)RDCalibration.NotSet);
		calibrationI = Get("calibrationI", (float)RDCalibration.NotSet);
		// Uses the calibrationI just read as its default. A file without this key copies
		// calibrationI, or gets NotSet if both are absent.
		calibrationIP2 = Get("calibrationIP2", calibrationI);
		latency = Get("latency", (float)RDCalibration.NotSet);
	}

	public static void SetCalibrationValues(float calibrationV, float calibrationI, float calibrationIP2, float latency)
	{
		// Writes only to memory; the caller must call SaveAll to keep these values.
		Set("calibrationV", calibrationV);
		Set("calibrationI", calibrationI);
		Set("calibrationIP2", calibrationIP2);
		Set("latency", latency);
	}

	public static void SetLatencyValue(float value) => Set("latency", value);

	/// <summary>
	/// The key is the name plus "Volume", so "Music" reads MusicVolume, the same key SetMusicVolume
	/// writes. Global and Ambience default to 7, every other channel to 10.
	/// </summary>
	public static int GetVolume(string name) => Get(name + "Volume", name == "Global" || name == "Ambience" ? 7 : 10);
	public static void SetVolume(string name, int value) => Set(name + "Volume", value);
	public static bool GetMuteInBackground() => Get("muteInBackground", false);
	public static bool GetNarration() => Get("narration", false);
	public static bool GetNarrateSubtitles() => Get("narrateSubtitles", true);
	public static bool GetNarrateDescriptions() => Get("narrateDescriptions", true);

	/// <summary>
	/// A missing entry passes an empty string to Rank.FromString.
	/// </summary>
	public static Rank GetLevelRank(Level level) => Rank.FromString(Get("rank." + level, ""));
	public static void SetLevelRank(string levelIdentifier, Rank rank, bool passed, bool save)
	{
		// Stored as text under "rank." plus the identifier. With save true, the whole settings
		// file is written at once.
		Set("rank." + levelIdentifier, rank.ToString());
		if (save)
		{
			SaveAll();
		}
	}
	/// <summary>
	/// Derives the state from the stored rank's passed flag, not from a separate key.
	/// </summary>
	public static LevelState GetStateFromLevel(Level level) => GetLevelRank(level).passed ? LevelState.Passed : LevelState.NotPassed;
	public static int GetLevelScore(string levelName) => Get("score." + levelName, 0);

	public static AccessibilityScope GetAccessibilityScope() => Get("accessibilityScope", AccessibilityScope.StoryLevelsOnly);
	public static int GetBackgroundDimming() => Get("backgroundDimming", 0);
	public static bool GetBeatsoundPitchMode() => Get("beatsoundPitchMode", false);
	public static int GetBeatsoundPitchVariance() => Get("beatsoundPitchVariance", 5);
	public static bool GetCustomButtonFlag() => Get("customButtonFlag", false);
	public static bool GetDefaultResolution() => Get("defaultResolution", false);
	public static bool GetDidCalibration() => Get("didCalibration", false);
	public static DiscordPresence GetDiscordPresence() => Get("discordPresence", DiscordPresence.Full);
	public static bool GetErrorMargins() => Get("errorMargins", false);
	public static FeatureSet GetFeatureSet() => Get("featureSet", FeatureSet.Desktop);
	public static bool GetFirstTimePlaying() => Get("firstTimePlaying", true);
	public static int GetFlashIntensity() => Get("flashIntensity", 100);
	public static bool GetForceDesktopFeatureSet() => Get("forceDesktopFeatureSet", false);
	public static bool GetForceFirstTimeSetup() => Get("forceFirstTimeSetup", false);
	public static bool GetForceNarrateCustomLevels() => Get("forceNarrateCustomLevels", false);
	public static bool GetFrameOffsets() => Get("frameOffsets", false);
	public static bool GetHasWindowDanceChangedResolution() => Get("hasWindowDanceChangedResolution", false);
	public static bool GetIanDesktopLogin() => Get("ianDesktopLogin", false);
	public static bool GetInstantDialogue() => Get("instantDialogue", false);
	/// <summary>
	/// Window and resolution defaults read the live Screen values at call time, so an absent key
	/// reports the current state rather than a fixed number.
	/// </summary>
	public static bool GetIsFullscreen() => Get("isFullscreen", Screen.fullScreen);
	public static SystemLanguage GetLanguage() => Get("language", SystemLanguage.English);
	public static ReportPosition GetLevelSelectReportPosition() => Get("levelSelectReportPosition", ReportPosition.Once);
	public static bool GetOBSFirstDetected() => Get("obsFirstDetected", false);
	public static ReportPosition GetOtherMenusReportPosition() => Get("otherMenusReportPosition", ReportPosition.Once);
	public static bool GetPaigeEnding() => Get("paigeEnding", false);
	public static bool GetPanningInvert() => Get("panningInvert", false);
	public static int GetPanningStrength() => Get("panningStrength", 100);
	public static int GetPanningStrength2P() => Get("panningStrength2P", 80);
	public static bool GetReducePixelFontUsage() => Get("reducePixelFontUsage", false);
	/// <summary>
	/// These defaults come from other classes' constants.
	/// </summary>
	public static int GetRenderTextureScale() => Get("renderTextureScale", GC.DefaultRoomRenderTextureScale);
	public static int GetResolutionHeight() => Get("resolutionHeight", Screen.height);
	public static int GetResolutionScale() => Get("resolutionScale", scrVfxControl.MinimumResolutionScale);
	public static int GetResolutionWidth() => Get("resolutionWidth", Screen.width);
	public static bool GetSawWindowTab() => Get("sawWindowTab", false);
	public static bool GetShowStartupWarnings() => Get("showStartupWarnings", true);
	public static int GetSpeechRate() => Get("speechRate", 0);
	public static int GetSpeechVolume() => Get("speechVolume", 11);
	public static bool GetStreamerMode() => Get("streamerMode", false);
	public static bool GetSwapP1AndP2Controls() => Get("swapP1AndP2Controls", false);
	public static bool GetSwitchFlag() => Get("switchFlag", false);
	public static bool GetVSync() => Get("vSync", true);
	public static WindowMovement GetWindowMovement() => Get("windowMovement", WindowMovement.None);
	public static bool GetWindowTabEnabled() => Get("windowTabEnabled", false);
	public static int GetWindowXPosition() => Get("windowXPosition", 0);
	public static int GetWindowYPosition() => Get("windowYPosition", 0);

	/// <summary>
	/// Enum setters store the enum value itself; Get turns it back through Convert.ToInt64.
	/// </summary>
	public static void SetAccessibilityScope(AccessibilityScope value) => Set("accessibilityScope", value);
	/// <summary>
	/// These channel setters write the same capitalised keys that GetVolume builds. Keys are
	/// case-sensitive and must keep this spelling.
	/// </summary>
	public static void SetAmbienceVolume(int value) => Set("AmbienceVolume", value);
	public static void SetAudibleSkipBeats(bool value) => Set("audibleSkipBeats", value);
	public static void SetBackgroundDimming(int value) => Set("backgroundDimming", value);
	public static void SetBeatsoundPitchMode(bool value) => Set("beatsoundPitchMode", value);
	public static void SetBeatsoundPitchVariance(int value) => Set("beatsoundPitchVariance", value);
	public static void SetBeatsoundsVolume(int value) => Set("BeatsoundsVolume", value);
	public static void SetCountingVoiceVolume(int value) => Set("CountingVoiceVolume", value);
	public static void SetCuesoundsVolume(int value) => Set("CuesoundsVolume", value);
	public static void SetDefaultResolution(bool value) => Set("defaultResolution", value);
	public static void SetDialogueVolume(int value) => Set("DialogueVolume", value);
	public static void SetDidCalibration(bool value) => Set("didCalibration", value);
	public static void SetExtraDifficultyOptions(bool value) => Set("extraDifficultyOptions", value);
	public static void SetFeedbackVolume(int value) => Set("FeedbackVolume", value);
	public static void SetFlashIntensity(int value) => Set("flashIntensity", value);
	public static void SetForceDesktopFeatureSet(bool value) => Set("forceDesktopFeatureSet", value);
	public static void SetForceFirstTimeSetup(bool value) => Set("forceFirstTimeSetup", value);
	public static void SetForceNarrateCustomLevels(bool value) => Set("forceNarrateCustomLevels", value);
	public static void SetForceSAPINarration(bool value) => Set("forceSAPINarration", value);
	public static void SetGameplayVolume(int value) => Set("GameplayVolume", value);
	public static void SetGlobalVolume(int value) => Set("GlobalVolume", value);
	public static void SetHasWindowDanceChangedResolution(bool value) => Set("hasWindowDanceChangedResolution", value);
	public static void SetHitsoundsVolume(int value) => Set("HitsoundsVolume", value);
	public static void SetIanDesktopLogin(bool value) => Set("ianDesktopLogin", value);
	public static void SetInterfaceVolume(int value) => Set("InterfaceVolume", value);
	public static void SetLevelSelectReportPosition(ReportPosition value) => Set("levelSelectReportPosition", value);
	public static void SetMusicVolume(int value) => Set("MusicVolume", value);
	public static void SetMuteInBackground(bool value) => Set("muteInBackground", value);
	public static void SetNarrateDescriptions(bool value) => Set("narrateDescriptions", value);
	public static void SetNarrateSubtitles(bool value) => Set("narrateSubtitles", value);
	public static void SetNarration(bool value) => Set("narration", value);
	public static void SetOBSFirstDetected(bool value) => Set("obsFirstDetected", value);
	public static void SetOtherMenusReportPosition(ReportPosition value) => Set("otherMenusReportPosition", value);
	public static void SetPaigeEnding(bool value) => Set("paigeEnding", value);
	public static void SetPanningInvert(bool value) => Set("panningInvert", value);
	public static void SetPanningStrength(int value) => Set("panningStrength", value);
	public static void SetPanningStrength2P(int value) => Set("panningStrength2P", value);
	public static void SetReducePixelFontUsage(bool value) => Set("reducePixelFontUsage", value);
	public static void SetResolutionScale(int value) => Set("resolutionScale", value);
	public static void SetSawWindowTab(bool value) => Set("sawWindowTab", value);
	public static void SetSpeechRate(int value) => Set("speechRate", value);
	public static void SetSpeechVolume(int value) => Set("speechVolume", value);
	public static void SetStreamerMode(bool value) => Set("streamerMode", value);
	public static void SetSwapP1AndP2Controls(bool value) => Set("swapP1AndP2Controls", value);
	public static void SetVSync(bool value) => Set("vSync", value);
	public static void SetWindowMovement(WindowMovement value) => Set("windowMovement", value);
}
