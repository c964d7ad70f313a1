/*
 * Hold cue timing: automatic, early or late.
 */
namespace RDLevelEditor
{
	public enum HoldCueType
	{
		Auto,
		Early,
		Late
	}
}
