/*
 * Describes one pause-menu row and maps its integer value to and from saved settings. LoadValue
 * reads the stored setting into value as a number or list index, and the menu keeps value within 0
 * to MaxValue. ValueText renders the value, and SaveValue writes it back and applies side effects
 * such as VSync or volumes. For list types, value indexes a list rebuilt on every access, so each
 * list must come out in the same order at load, display and save. String rows only display
 * stringValues and are not loaded here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PauseMenuContentData
{
	public static bool usesConsoleWindowMovement;

	public PauseContentName name;
	public PauseContentValueType valueType;
	public PauseModeName targetMode;
	public Sprite icon;
	public float iconSize;
	public bool needsConfirmation;
	public int maxValue;
	public string[] stringValues = new string[0];
	/// <summary>
	/// Not serialized, so value starts at 0 each session until LoadValue fills it.
	/// </summary>
	[NonSerialized] public int value;

	// One canvas multiple a step from the minimum scale while it fits the screen, then the screen's own resolution.
	public static Resolution[] AvailableResolutions
	{
		get
		{
			Resolution highest = scrVfxControl.GetHighestResolution();
			List<Resolution> resolutions = new List<Resolution>();
			// Example with a 320x180 canvas, minimum scale 2 and a 1920x1080 screen: scales 2 to 5
			// give 640x360 through 1600x900, scale 6 stops because 1920 is not strictly less, and
			// then 1920x1080 itself is added.
			for (int scale = scrVfxControl.MinimumResolutionScale; scrVfxControl.CanvasWidth * scale < highest.width && scrVfxControl.CanvasHeight * scale < highest.height; scale++)
			{
				// Every entry copies the highest resolution's refresh rate.
				resolutions.Add(new Resolution { width = scrVfxControl.CanvasWidth * scale, height = scrVfxControl.CanvasHeight * scale, refreshRateRatio = highest.refreshRateRatio });
			}
			// The screen's own resolution is always added, so the list is never empty, even when
			// the minimum scale already fills the screen.
			resolutions.Add(highest);
			return resolutions.ToArray();
		}
	}
	public static WindowMovement[] WindowMovements => (WindowMovement[])Enum.GetValues(typeof(WindowMovement));
	/// <summary>
	/// Unknown is excluded, so value indexes this filtered list rather than holding a
	/// SystemLanguage number.
	/// </summary>
	public static SystemLanguage[] Languages => Array.FindAll((SystemLanguage[])Enum.GetValues(typeof(SystemLanguage)), l => l != SystemLanguage.Unknown);

	public bool CurrentBoolValue => value != 0;
	public string CurrentStringValue => ValueText;
	/// <summary>
	/// Offsets value from the minimum scale: with minimum 2, value 3 gives scale 5.
	/// </summary>
	public int CurrentResolutionScale => scrVfxControl.MinimumResolutionScale + value;
	public SystemLanguage CurrentLanguage => Languages[value];
	public AccessibilityScope currentAccessibilityScopeValue => (AccessibilityScope)value;

	/// <summary>
	/// For list types the maximum is the last index, so value stays a valid index; Bool runs 0 to
	/// 1; other types use the serialized maxValue, so maxValue 10 allows 0 to 10.
	/// </summary>
	public int MaxValue => valueType switch
	{
		PauseContentValueType.WindowMovement => WindowMovements.Length - 1,
		PauseContentValueType.LanguageLocalization => Languages.Length - 1,
		PauseContentValueType.AccessibilityScope => Enum.GetValues(typeof(AccessibilityScope)).Length - 1,
		PauseContentValueType.Resolution => AvailableResolutions.Length - 1,
		PauseContentValueType.NarrationReportPosition => Enum.GetValues(typeof(ReportPosition)).Length - 1,
		PauseContentValueType.String => stringValues.Length - 1,
		PauseContentValueType.Bool => 1,
		_ => maxValue
	};

	/// <summary>
	/// Each list branch indexes with value, so value must already be within 0 to MaxValue; types
	/// without a branch, such as Int, show the raw number.
	/// </summary>
	public string ValueText => valueType switch
	{
		PauseContentValueType.WindowMovement => RDString.GetEnumValue(WindowMovements[value]),
		PauseContentValueType.LanguageLocalization => CurrentLanguage.ToString(),
		PauseContentValueType.AccessibilityScope => RDString.GetEnumValue(currentAccessibilityScopeValue),
		PauseContentValueType.Bool => RDString.Get(CurrentBoolValue ? "pauseMenu.on" : "pauseMenu.off"),
		PauseContentValueType.Resolution => $"{AvailableResolutions[value].width} x {AvailableResolutions[value].height}",
		PauseContentValueType.NarrationReportPosition => RDString.GetEnumValue((ReportPosition)value),
		PauseContentValueType.String => stringValues[value],
		_ => value.ToString()
	};

	// Volume rows are named after their mixer volume: Volume is the global one, MusicVolume the music one.
	string VolumeName => name == PauseContentName.Volume ? "Global" : name.ToString().Replace("Volume", "");

	public void LoadValue()
	{
		// String rows keep the value they already have; nothing is read from persistence for them.
		if (valueType == PauseContentValueType.String)
		{
			return;
		}
		// Any name not listed falls through to a volume read named by VolumeName.
		value = name switch
		{
			PauseContentName.WindowMovement => Array.IndexOf(WindowMovements, Persistence.GetWindowMovement()),
			PauseContentName.Language => Array.IndexOf(Languages, Persistence.GetLanguage()),
			PauseContentName.AccessibilityScope => (int)Persistence.GetAccessibilityScope(),
			PauseContentName.FlashIntensity => Persistence.GetFlashIntensity(),
			PauseContentName.BackgroundDimming => Persistence.GetBackgroundDimming(),
			PauseContentName.Resolution => Math.Max(0, Array.FindIndex(AvailableResolutions, resolution => resolution.width == Screen.width)),
			PauseContentName.Fullscreen => Screen.fullScreen ? 1 : 0,
			PauseContentName.VSync => Persistence.GetVSync() ? 1 : 0,
			PauseContentName.StreamerMode => Persistence.GetStreamerMode() ? 1 : 0,
			PauseContentName.ForceDesktopFeatureSet => Persistence.GetForceDesktopFeatureSet() ? 1 : 0,
			PauseContentName.SpeechRate => Persistence.GetSpeechRate(),
			PauseContentName.SpeechVolume => Persistence.GetSpeechVolume(),
			PauseContentName.LevelSelectReportPosition => (int)Persistence.GetLevelSelectReportPosition(),
			PauseContentName.OtherMenusReportPosition => (int)Persistence.GetOtherMenusReportPosition(),
			PauseContentName.PanningStrength => Persistence.GetPanningStrength(),
			PauseContentName.PanningStrength2P => Persistence.GetPanningStrength2P(),
			PauseContentName.PanningInvert => Persistence.GetPanningInvert() ? 1 : 0,
			PauseContentName.BeatsoundPitchVariance => Persistence.GetBeatsoundPitchVariance(),
			PauseContentName.BeatsoundPitchMode => Persistence.GetBeatsoundPitchMode() ? 1 : 0,
			PauseContentName.Narration or PauseContentName.NarrationDelayed => Persistence.GetNarration() ? 1 : 0,
			PauseContentName.NarrateSubtitles => Persistence.GetNarrateSubtitles() ? 1 : 0,
			PauseContentName.NarrateDescriptions => Persistence.GetNarrateDescriptions() ? 1 : 0,
			PauseContentName.ForceNarrateCustomLevels => Persistence.GetForceNarrateCustomLevels() ? 1 : 0,
			PauseContentName.ForceSAPINarration => Persistence.generalPrefs.Get("forceSAPINarration", false) ? 1 : 0,
			PauseContentName.AudibleSkipBeats => Persistence.generalPrefs.Get("audibleSkipBeats", false) ? 1 : 0,
			PauseContentName.EnableExtraDifficultyOptions => Persistence.generalPrefs.Get("extraDifficultyOptions", false) ? 1 : 0,
			PauseContentName.MuteInBackground => Persistence.GetMuteInBackground() ? 1 : 0,
			PauseContentName.ReducePixelFontUsage or PauseContentName.InstantReducePixelFontUsage => Persistence.GetReducePixelFontUsage() ? 1 : 0,
			_ => Persistence.GetVolume(VolumeName)
		};
	}

	// Rows that need confirmation are saved by their action in PauseMenuMode.SelectContent.
	public void SaveValue()
	{
		// Every name without its own case reaches the default branch and is written as a volume
		// named by VolumeName.
		switch (name)
		{
			case PauseContentName.WindowMovement:
				Persistence.SetWindowMovement(WindowMovements[value]);
				// Updates the live RDC setting as well as the saved one, so the change applies at
				// once.
				RDC.windowMovement = WindowMovements[value];
				break;
			case PauseContentName.FlashIntensity:
				Persistence.SetFlashIntensity(value);
				break;
			case PauseContentName.BackgroundDimming:
				Persistence.SetBackgroundDimming(value);
				break;
			case PauseContentName.NarrateSubtitles:
				Persistence.SetNarrateSubtitles(CurrentBoolValue);
				break;
			case PauseContentName.NarrateDescriptions:
				Persistence.SetNarrateDescriptions(CurrentBoolValue);
				break;
			case PauseContentName.ForceNarrateCustomLevels:
				Persistence.SetForceNarrateCustomLevels(CurrentBoolValue);
				break;
			case PauseContentName.AudibleSkipBeats:
				Persistence.SetAudibleSkipBeats(CurrentBoolValue);
				break;
			case PauseContentName.EnableExtraDifficultyOptions:
				Persistence.SetExtraDifficultyOptions(CurrentBoolValue);
				break;
			case PauseContentName.MuteInBackground:
				Persistence.SetMuteInBackground(CurrentBoolValue);
				// Audio settings are reloaded right away so the mute choice takes effect now.
				scrConductor.LoadSavedAudioSettings();
				break;
			case PauseContentName.VSync:
				Persistence.SetVSync(CurrentBoolValue);
				// vSyncCount 1 syncs to every vertical blank; 0 turns sync off.
				QualitySettings.vSyncCount = CurrentBoolValue ? 1 : 0;
				break;
			case PauseContentName.StreamerMode:
				Persistence.SetStreamerMode(CurrentBoolValue);
				break;
			case PauseContentName.SpeechRate:
				Persistence.SetSpeechRate(value);
				break;
			case PauseContentName.SpeechVolume:
				Persistence.SetSpeechVolume(value);
				break;
			case PauseContentName.LevelSelectReportPosition:
				// value is cast straight to ReportPosition, mirroring the int cast in LoadValue.
				Persistence.SetLevelSelectReportPosition((ReportPosition)value);
				break;
			case PauseContentName.OtherMenusReportPosition:
				Persistence.SetOtherMenusReportPosition((ReportPosition)value);
				break;
			case PauseContentName.PanningStrength:
				Persistence.SetPanningStrength(value);
				break;
			case PauseContentName.PanningStrength2P:
				Persistence.SetPanningStrength2P(value);
				break;
			case PauseContentName.PanningInvert:
				Persistence.SetPanningInvert(CurrentBoolValue);
				break;
			case PauseContentName.BeatsoundPitchVariance:
				Persistence.SetBeatsoundPitchVariance(value);
				break;
			case PauseContentName.BeatsoundPitchMode:
				Persistence.SetBeatsoundPitchMode(CurrentBoolValue);
				break;
			default:
				Persistence.SetVolume(VolumeName, value);
				// Saved volumes are reapplied right after the write so the change is heard at
				// once.
				scrGameManager.LoadSavedVolumes();
				break;
		}
	}
}
