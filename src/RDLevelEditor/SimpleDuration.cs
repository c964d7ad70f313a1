/*
 * Three coarse durations: Short, the zero default, then Medium and Long.
 */
namespace RDLevelEditor
{
	public enum SimpleDuration
	{
		Short,
		Medium,
		Long
	}
}
