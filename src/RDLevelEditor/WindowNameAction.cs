/*
 * Window name actions: rename, append or reset.
 */
namespace RDLevelEditor
{
	public enum WindowNameAction
	{
		Rename,
		Append,
		Reset
	}
}
