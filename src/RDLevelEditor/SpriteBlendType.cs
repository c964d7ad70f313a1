/*
 * Sprite blend modes; None is the zero default.
 */
namespace RDLevelEditor
{
	public enum SpriteBlendType
	{
		None,
		Additive,
		Multiply,
		Invert
	}
}
