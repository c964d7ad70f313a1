using System;
using UnityEngine;

public static class Persistence
{
	public class Prefs
	{
		public void Save() => throw new NotImplementedException("gap");
	}

	public static Prefs generalPrefs = new Prefs();
	public static ArmSkin[,] skins;
	public static int currentSlotIndex;

	public static string DataPath => throw new NotImplementedException("gap");

	public static void Load() => throw new NotImplementedException("gap");
	public static void SaveAll() => throw new NotImplementedException("gap");

	public static void GetCalibrationValues(out float calibrationV, out float calibrationI, out float calibrationIP2, out float latency) => throw new NotImplementedException("gap");
	public static void SetCalibrationValues(float calibrationV, float calibrationI, float calibrationIP2, float latency) => throw new NotImplementedException("gap");
	public static Rank GetLevelRank(Level level) => throw new NotImplementedException("gap");
	public static void SetLevelRank(string levelIdentifier, Rank rank, bool passed, bool save) => throw new NotImplementedException("gap");
	public static LevelState GetStateFromLevel(Level level) => throw new NotImplementedException("gap");
	public static int GetLevelScore(string levelName) => throw new NotImplementedException("gap");

	public static AccessibilityScope GetAccessibilityScope() => throw new NotImplementedException("gap");
	public static int GetBackgroundDimming() => throw new NotImplementedException("gap");
	public static bool GetCustomButtonFlag() => throw new NotImplementedException("gap");
	public static bool GetDefaultResolution() => throw new NotImplementedException("gap");
	public static bool GetDidCalibration() => throw new NotImplementedException("gap");
	public static DiscordPresence GetDiscordPresence() => throw new NotImplementedException("gap");
	public static bool GetErrorMargins() => throw new NotImplementedException("gap");
	public static FeatureSet GetFeatureSet() => throw new NotImplementedException("gap");
	public static bool GetFirstTimePlaying() => throw new NotImplementedException("gap");
	public static int GetFlashIntensity() => throw new NotImplementedException("gap");
	public static bool GetForceDesktopFeatureSet() => throw new NotImplementedException("gap");
	public static bool GetForceFirstTimeSetup() => throw new NotImplementedException("gap");
	public static bool GetForceNarrateCustomLevels() => throw new NotImplementedException("gap");
	public static bool GetFrameOffsets() => throw new NotImplementedException("gap");
	public static bool GetHasWindowDanceChangedResolution() => throw new NotImplementedException("gap");
	public static bool GetIanDesktopLogin() => throw new NotImplementedException("gap");
	public static bool GetInstantDialogue() => throw new NotImplementedException("gap");
	public static bool GetIsFullscreen() => throw new NotImplementedException("gap");
	public static SystemLanguage GetLanguage() => throw new NotImplementedException("gap");
	public static bool GetOBSFirstDetected() => throw new NotImplementedException("gap");
	public static bool GetPaigeEnding() => throw new NotImplementedException("gap");
	public static bool GetReducePixelFontUsage() => throw new NotImplementedException("gap");
	public static int GetRenderTextureScale() => throw new NotImplementedException("gap");
	public static int GetResolutionHeight() => throw new NotImplementedException("gap");
	public static int GetResolutionScale() => throw new NotImplementedException("gap");
	public static int GetResolutionWidth() => throw new NotImplementedException("gap");
	public static bool GetSawWindowTab() => throw new NotImplementedException("gap");
	public static bool GetShowStartupWarnings() => throw new NotImplementedException("gap");
	public static bool GetSwapP1AndP2Controls() => throw new NotImplementedException("gap");
	public static bool GetSwitchFlag() => throw new NotImplementedException("gap");
	public static bool GetVSync() => throw new NotImplementedException("gap");
	public static WindowMovement GetWindowMovement() => throw new NotImplementedException("gap");
	public static bool GetWindowTabEnabled() => throw new NotImplementedException("gap");
	public static int GetWindowXPosition() => throw new NotImplementedException("gap");
	public static int GetWindowYPosition() => throw new NotImplementedException("gap");

	public static void SetAccessibilityScope(AccessibilityScope value) => throw new NotImplementedException("gap");
	public static void SetAmbienceVolume(int value) => throw new NotImplementedException("gap");
	public static void SetAudibleSkipBeats(bool value) => throw new NotImplementedException("gap");
	public static void SetBackgroundDimming(int value) => throw new NotImplementedException("gap");
	public static void SetBeatsoundPitchMode(bool value) => throw new NotImplementedException("gap");
	public static void SetBeatsoundPitchVariance(int value) => throw new NotImplementedException("gap");
	public static void SetBeatsoundsVolume(int value) => throw new NotImplementedException("gap");
	public static void SetCountingVoiceVolume(int value) => throw new NotImplementedException("gap");
	public static void SetCuesoundsVolume(int value) => throw new NotImplementedException("gap");
	public static void SetDefaultResolution(bool value) => throw new NotImplementedException("gap");
	public static void SetDialogueVolume(int value) => throw new NotImplementedException("gap");
	public static void SetDidCalibration(bool value) => throw new NotImplementedException("gap");
	public static void SetExtraDifficultyOptions(bool value) => throw new NotImplementedException("gap");
	public static void SetFeedbackVolume(int value) => throw new NotImplementedException("gap");
	public static void SetFlashIntensity(int value) => throw new NotImplementedException("gap");
	public static void SetForceDesktopFeatureSet(bool value) => throw new NotImplementedException("gap");
	public static void SetForceFirstTimeSetup(bool value) => throw new NotImplementedException("gap");
	public static void SetForceNarrateCustomLevels(bool value) => throw new NotImplementedException("gap");
	public static void SetForceSAPINarration(bool value) => throw new NotImplementedException("gap");
	public static void SetGameplayVolume(int value) => throw new NotImplementedException("gap");
	public static void SetGlobalVolume(int value) => throw new NotImplementedException("gap");
	public static void SetHasWindowDanceChangedResolution(bool value) => throw new NotImplementedException("gap");
	public static void SetHitsoundsVolume(int value) => throw new NotImplementedException("gap");
	public static void SetIanDesktopLogin(bool value) => throw new NotImplementedException("gap");
	public static void SetInterfaceVolume(int value) => throw new NotImplementedException("gap");
	public static void SetLatencyValue(float value) => throw new NotImplementedException("gap");
	public static void SetLevelSelectReportPosition(ReportPosition value) => throw new NotImplementedException("gap");
	public static void SetMusicVolume(int value) => throw new NotImplementedException("gap");
	public static void SetMuteInBackground(bool value) => throw new NotImplementedException("gap");
	public static void SetNarrateDescriptions(bool value) => throw new NotImplementedException("gap");
	public static void SetNarrateSubtitles(bool value) => throw new NotImplementedException("gap");
	public static void SetNarration(bool value) => throw new NotImplementedException("gap");
	public static void SetOBSFirstDetected(bool value) => throw new NotImplementedException("gap");
	public static void SetOtherMenusReportPosition(ReportPosition value) => throw new NotImplementedException("gap");
	public static void SetPaigeEnding(bool value) => throw new NotImplementedException("gap");
	public static void SetPanningInvert(bool value) => throw new NotImplementedException("gap");
	public static void SetPanningStrength(int value) => throw new NotImplementedException("gap");
	public static void SetPanningStrength2P(int value) => throw new NotImplementedException("gap");
	public static void SetReducePixelFontUsage(bool value) => throw new NotImplementedException("gap");
	public static void SetResolutionScale(int value) => throw new NotImplementedException("gap");
	public static void SetSawWindowTab(bool value) => throw new NotImplementedException("gap");
	public static void SetSpeechRate(int value) => throw new NotImplementedException("gap");
	public static void SetSpeechVolume(int value) => throw new NotImplementedException("gap");
	public static void SetSwapP1AndP2Controls(bool value) => throw new NotImplementedException("gap");
	public static void SetWindowMovement(WindowMovement value) => throw new NotImplementedException("gap");
}
