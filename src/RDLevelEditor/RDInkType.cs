/*
 * Two ink kinds; Passive is the zero value, so it is the default.
 */
namespace RDLevelEditor
{
	public enum RDInkType
	{
		Passive,
		Active
	}
}
