/// <summary>
/// What a hand does: show, hide, return, or grab one of four colours.
/// </summary>
public enum HandAction
{
	Show,
	Hide,
	Return,
	GrabBlue,
	GrabPurple,
	GrabRed,
	GrabTeal
}
