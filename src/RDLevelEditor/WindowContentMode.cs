/*
 * Where window content goes: on top, the zero default, or in a room.
 */
namespace RDLevelEditor
{
	public enum WindowContentMode
	{
		OnTop,
		Room
	}
}
