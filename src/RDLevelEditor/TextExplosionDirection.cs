/*
 * Text explosion direction: Left, the zero default, or Right.
 */
namespace RDLevelEditor
{
	public enum TextExplosionDirection
	{
		Left,
		Right
	}
}
