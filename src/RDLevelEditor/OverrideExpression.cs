/*
 * The expression values that an event can select.
 */
namespace RDLevelEditor
{
	public enum OverrideExpression
	{
		Neutral,
		Happy,
		Barely,
		Missed,
		Prehit,
		Beep
	}
}
