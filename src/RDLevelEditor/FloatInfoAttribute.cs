/*
 * Range attribute for floats, unbounded unless set. BasePropertyInfo.For copies Min and Max into
 * the float property info.
 */
using System;

namespace RDLevelEditor
{
	public class FloatInfoAttribute : Attribute
	{
		public float Min { get; set; } = float.NegativeInfinity;
		public float Max { get; set; } = float.PositiveInfinity;
		public bool Hard { get; set; }

		public FloatInfoAttribute()
		{
		}

		public FloatInfoAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}
