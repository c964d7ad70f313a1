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
	[NonSerialized] public int value;

	// One canvas multiple a step from the minimum scale while it fits the screen, then the screen's own resolution.
	public static Resolution[] AvailableResolutions
	{
		get
		{
			Resolution highest = scrVfxControl.GetHighestResolution();
			List<Resolution> resolutions = new List<Resolution>();
			for (int scale = scrVfxControl.MinimumResolutionScale; scrVfxControl.CanvasWidth * scale < highest.width && scrVfxControl.CanvasHeight * scale < highest.height; scale++)
			{
				resolutions.Add(new Resolution { width = scrVfxControl.CanvasWidth * scale, height = scrVfxControl.CanvasHeight * scale, refreshRateRatio = highest.refreshRateRatio });
			}
			resolutions.Add(highest);
			return resolutions.ToArray();
		}
	}
	public static WindowMovement[] WindowMovements => (WindowMovement[])Enum.GetValues(typeof(WindowMovement));
	public static SystemLanguage[] Languages => Array.FindAll((SystemLanguage[])Enum.GetValues(typeof(SystemLanguage)), l => l != SystemLanguage.Unknown);

	public bool CurrentBoolValue => value != 0;
	public string CurrentStringValue => ValueText;
	public int CurrentResolutionScale => scrVfxControl.MinimumResolutionScale + value;
	public SystemLanguage CurrentLanguage => Languages[value];
	public AccessibilityScope currentAccessibilityScopeValue => (AccessibilityScope)value;

	public int MaxValue => valueType switch
	{
		PauseContentValueType.WindowMovement => WindowMovements.Length - 1,
		PauseContentValueType.LanguageLocalization => Languages.Length - 1,
		PauseContentValueType.AccessibilityScope => Enum.GetValues(typeof(AccessibilityScope)).Length - 1,
		PauseContentValueType.Resolution => AvailableResolutions.Length - 1,
		PauseContentValueType.Bool => 1,
		_ => maxValue
	};

	public string ValueText => valueType switch
	{
		PauseContentValueType.WindowMovement => RDString.GetEnumValue(WindowMovements[value]),
		PauseContentValueType.LanguageLocalization => CurrentLanguage.ToString(),
		PauseContentValueType.AccessibilityScope => RDString.GetEnumValue(currentAccessibilityScopeValue),
		PauseContentValueType.Bool => RDString.Get(CurrentBoolValue ? "pauseMenu.on" : "pauseMenu.off"),
		_ => value.ToString()
	};

	// Volume rows are named after their mixer volume: Volume is the global one, MusicVolume the music one.
	string VolumeName => name == PauseContentName.Volume ? "Global" : name.ToString().Replace("Volume", "");

	public void LoadValue()
	{
		value = name switch
		{
			PauseContentName.WindowMovement => Array.IndexOf(WindowMovements, Persistence.GetWindowMovement()),
			PauseContentName.Language => Array.IndexOf(Languages, Persistence.GetLanguage()),
			PauseContentName.AccessibilityScope => (int)Persistence.GetAccessibilityScope(),
			PauseContentName.FlashIntensity => Persistence.GetFlashIntensity(),
			PauseContentName.BackgroundDimming => Persistence.GetBackgroundDimming(),
			PauseContentName.Resolution => Persistence.GetResolutionScale() - scrVfxControl.MinimumResolutionScale,
			PauseContentName.Narration or PauseContentName.NarrationDelayed => Persistence.GetNarration() ? 1 : 0,
			PauseContentName.NarrateSubtitles => Persistence.GetNarrateSubtitles() ? 1 : 0,
			PauseContentName.NarrateDescriptions => Persistence.GetNarrateDescriptions() ? 1 : 0,
			PauseContentName.ForceNarrateCustomLevels => Persistence.GetForceNarrateCustomLevels() ? 1 : 0,
			PauseContentName.ForceSAPINarration => Persistence.generalPrefs.Get("forceSAPINarration", false) ? 1 : 0,
			PauseContentName.AudibleSkipBeats => Persistence.generalPrefs.Get("audibleSkipBeats", false) ? 1 : 0,
			PauseContentName.EnableExtraDifficultyOptions => Persistence.generalPrefs.Get("extraDifficultyOptions", false) ? 1 : 0,
			PauseContentName.MuteInBackground => Persistence.GetMuteInBackground() ? 1 : 0,
			PauseContentName.ReducePixelFontUsage => Persistence.GetReducePixelFontUsage() ? 1 : 0,
			_ => Persistence.GetVolume(VolumeName)
		};
	}

	// Rows that need confirmation are saved by their action in PauseMenuMode.SelectContent.
	public void SaveValue()
	{
		switch (name)
		{
			case PauseContentName.WindowMovement:
				Persistence.SetWindowMovement(WindowMovements[value]);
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
				scrConductor.LoadSavedAudioSettings();
				break;
			default:
				Persistence.SetVolume(VolumeName, value);
				scrGameManager.LoadSavedVolumes();
				break;
		}
	}
}
