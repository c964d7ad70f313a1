/*
 * Two reference choices; Game is the zero value and so the default.
 */
namespace RDLevelEditor
{
	public enum ReferenceType
	{
		Game,
		Center
	}
}
