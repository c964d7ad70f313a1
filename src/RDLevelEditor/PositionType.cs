/*
 * Two position kinds: New and Unused.
 */
namespace RDLevelEditor
{
	public enum PositionType
	{
		New,
		Unused
	}
}
