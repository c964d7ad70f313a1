/*
 * Vertical direction with a single member, Down; MoveRowVertically takes one.
 */
namespace RDLevelEditor
{
	public enum VerticalDirection
	{
		Down
	}
}
