/*
 * Text explosion colouring: one colour, the zero default, or random.
 */
namespace RDLevelEditor
{
	public enum TextExplosionMode
	{
		OneColor,
		Random
	}
}
