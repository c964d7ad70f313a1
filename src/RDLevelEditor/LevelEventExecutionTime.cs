/*
 * Whether an event is scheduled at its bar or at the prebar.
 */
namespace RDLevelEditor
{
	public enum LevelEventExecutionTime
	{
		OnBar,
		OnPrebar
	}
}
