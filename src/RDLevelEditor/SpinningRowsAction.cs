/*
 * Actions on spinning rows, from rotation modes to splitting, merging, connecting and
 * disconnecting.
 */
namespace RDLevelEditor
{
	public enum SpinningRowsAction
	{
		Rotate,
		ConstantRotation,
		WavyRotation,
		Split,
		Merge,
		Connect,
		Disconnect
	}
}
