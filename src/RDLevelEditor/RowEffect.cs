/*
 * Row effect choices: None, the zero default, or Electric.
 */
namespace RDLevelEditor
{
	public enum RowEffect
	{
		None,
		Electric
	}
}
