/*
 * The two categories an event can belong to: game or screen.
 */
namespace RDLevelEditor
{
	public enum LevelEventCategory
	{
		Game,
		Screen
	}
}
