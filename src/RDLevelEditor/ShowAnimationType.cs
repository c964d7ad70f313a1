/*
 * Three ways to show something: fully animated, instant with effects, or instant without effects.
 */
namespace RDLevelEditor
{
	public enum ShowAnimationType
	{
		FullAnimation,
		InstantWithEffects,
		InstantNoEffects
	}
}
