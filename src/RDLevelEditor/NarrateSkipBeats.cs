/*
 * Beat-skipping setting for narration: off, on, or custom.
 */
namespace RDLevelEditor
{
	public enum NarrateSkipBeats
	{
		Off,
		On,
		Custom
	}
}
