/// <summary>
/// Kinds of narration, each of which can be gated separately.
/// </summary>
public enum NarrationCategory
{
	Description,
	Navigation,
	Notification,
	Subtitles,
	Instruction,
	Fallback
}
