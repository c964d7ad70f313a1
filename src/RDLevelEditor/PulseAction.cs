/*
 * What a pulse change does: step up, step down, custom, or remove.
 */
namespace RDLevelEditor
{
	public enum PulseAction
	{
		Increment,
		Decrement,
		Custom,
		Remove
	}
}
