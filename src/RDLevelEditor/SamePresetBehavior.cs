/*
 * Whether reapplying the preset already in use resets it or keeps it; WindowDancePresetInfo holds
 * one of these.
 */
namespace RDLevelEditor
{
	public enum SamePresetBehavior
	{
		Reset,
		Keep
	}
}
