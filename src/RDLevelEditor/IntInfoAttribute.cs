/*
 * Holds an integer range, unbounded by default; the input field clamps typed ints to it and
 * sliders use it for their bounds.
 */
using System;

namespace RDLevelEditor
{
	public class IntInfoAttribute : Attribute
	{
		public int Min { get; set; } = int.MinValue;
		public int Max { get; set; } = int.MaxValue;
		public bool Hard { get; set; }

		public IntInfoAttribute()
		{
		}

		public IntInfoAttribute(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}
}
