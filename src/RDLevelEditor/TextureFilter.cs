/*
 * Texture filter choice; Smooth is its only member.
 */
namespace RDLevelEditor
{
	public enum TextureFilter
	{
		Smooth
	}
}
