/*
 * Stutter actions: Add, the zero default, or Cancel.
 */
namespace RDLevelEditor
{
	public enum StutterAction
	{
		Add,
		Cancel
	}
}
