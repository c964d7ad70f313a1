/// <summary>
/// Game states: hand mode, or a cutscene the player can skip.
/// </summary>
public enum GameState
{
	Handmode,
	CutsceneSkippable
}
