using System;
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

	public static Resolution[] AvailableResolutions => throw new NotImplementedException("gap");
	public static WindowMovement[] WindowMovements => (WindowMovement[])Enum.GetValues(typeof(WindowMovement));

	public bool CurrentBoolValue => value != 0;
	public string CurrentStringValue => throw new NotImplementedException("gap");
	public int CurrentResolutionScale => throw new NotImplementedException("gap");
	public SystemLanguage CurrentLanguage => throw new NotImplementedException("gap");
	public AccessibilityScope currentAccessibilityScopeValue => throw new NotImplementedException("gap");

	public int MaxValue => valueType == PauseContentValueType.WindowMovement ? WindowMovements.Length - 1 : maxValue;

	public string ValueText => valueType == PauseContentValueType.WindowMovement ? RDString.GetEnumValue(WindowMovements[value]) : value.ToString();

	// Volume rows are named after their mixer volume: Volume is the global one, MusicVolume the music one.
	string VolumeName => name == PauseContentName.Volume ? "Global" : name.ToString().Replace("Volume", "");

	public void LoadValue()
	{
		value = valueType == PauseContentValueType.WindowMovement ? Array.IndexOf(WindowMovements, Persistence.GetWindowMovement()) : Persistence.GetVolume(VolumeName);
	}

	public void SaveValue()
	{
		if (valueType == PauseContentValueType.WindowMovement)
		{
			Persistence.SetWindowMovement(WindowMovements[value]);
			RDC.windowMovement = WindowMovements[value];
			return;
		}
		Persistence.SetVolume(VolumeName, value);
		scrGameManager.LoadSavedVolumes();
	}
}
