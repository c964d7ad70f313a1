/// <summary>
/// Button states that RDInput checks: held, pressed this frame, released this frame.
/// </summary>
public enum RDButtonState
{
	IsDown,
	WentDown,
	WentUp
}
