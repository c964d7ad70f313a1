/*
 * Which edge a pivot anchors to, or None for no edge.
 */
namespace RDLevelEditor
{
	public enum PivotAnchorType
	{
		LeftEdge,
		RightEdge,
		BottomEdge,
		TopEdge,
		None
	}
}
