/*
 * Whether a pivot uses the default or anchors to an edge.
 */
namespace RDLevelEditor
{
	public enum PivotMode
	{
		Default,
		AnchorEdge
	}
}
