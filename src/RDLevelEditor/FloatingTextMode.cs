/*
 * Ways floating text leaves: fading out or disappearing at once.
 */
namespace RDLevelEditor
{
	public enum FloatingTextMode
	{
		FadeOut,
		HideAbruptly
	}
}
