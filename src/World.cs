/// <summary>
/// Names four worlds: the game, level select, calibration and tutorial.
/// </summary>
public enum World
{
	Game,
	LevelSelect,
	Calibration,
	Tutorial
}
