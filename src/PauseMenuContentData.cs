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

	public static Resolution[] AvailableResolutions => throw new NotImplementedException("gap");
	public static WindowMovement[] WindowMovements => (WindowMovement[])Enum.GetValues(typeof(WindowMovement));

	public bool CurrentBoolValue => throw new NotImplementedException("gap");
	public string CurrentStringValue => throw new NotImplementedException("gap");
	public int CurrentResolutionScale => throw new NotImplementedException("gap");
	public SystemLanguage CurrentLanguage => throw new NotImplementedException("gap");
	public AccessibilityScope currentAccessibilityScopeValue => throw new NotImplementedException("gap");
}
