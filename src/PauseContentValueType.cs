/// <summary>
/// Kinds of value a pause-menu row holds, which set its range and display.
/// </summary>
public enum PauseContentValueType
{
	None,
	ModeChanger,
	String,
	Int,
	Bool,
	LanguageLocalization,
	Resolution,
	Defibrillator,
	WindowMovement,
	AccessibilityScope,
	NarrationReportPosition,
	DiscordPresence
}
