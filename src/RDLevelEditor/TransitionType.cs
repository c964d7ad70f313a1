/*
 * Transition kinds: Smooth, the zero default, then Instant and Full.
 */
namespace RDLevelEditor
{
	public enum TransitionType
	{
		Smooth,
		Instant,
		Full
	}
}
