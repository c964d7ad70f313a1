/// <summary>
/// Names three window movement settings: none, one screen, or full.
/// </summary>
public enum WindowMovement
{
	None,
	OneScreen,
	Full
}
