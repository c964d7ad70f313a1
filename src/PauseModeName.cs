/// <summary>
/// Identifiers for pause menu modes, compared against PauseMenuModeData.name when a mode is looked
/// up.
/// </summary>
public enum PauseModeName
{
	Default,
	Game,
	DogMode,
	FirstTimeSetup,
	DefaultCategory,
	MainMenuSettings,
	LevelSelectSettings,
	GameSettings,
	GameGeneralSettings,
	AudioSettings,
	AdvancedAudioSettings,
	AdvancedSettings,
	AccessibilitySettings,
	NarrationSettings,
	SoundGlossary
}
