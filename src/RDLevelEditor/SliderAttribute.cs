/*
 * Slider attribute that stores only bounds and a snap step. min and max stay null when the first
 * constructor is used and are both set by the second, so a reader can tell a bounded slider from
 * an unbounded one. snapInterval defaults to 0 in both constructors; the remaining parameters are
 * accepted and not stored.
 */
using System;

namespace RDLevelEditor
{
	public class SliderAttribute : Attribute
	{
		public readonly float? min;
		public readonly float? max;
		public readonly float snapInterval;

		public SliderAttribute(string unit = null, string spriteName = null, bool showValue = false, string labelKey = null, float snapInterval = 0f)
		{
			this.snapInterval = snapInterval;
		}

		public SliderAttribute(float min, float max, bool showValue = false, string labelKey = null, float snapInterval = 0f)
		{
			this.min = min;
			this.max = max;
			this.snapInterval = snapInterval;
		}
	}
}
