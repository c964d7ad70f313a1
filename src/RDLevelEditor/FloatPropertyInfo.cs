/*
 * Property info for float values holding the allowed range, unbounded by default.
 */
namespace RDLevelEditor
{
	public class FloatPropertyInfo : BasePropertyInfo
	{
		public float min = float.NegativeInfinity;
		public float max = float.PositiveInfinity;
	}
}
