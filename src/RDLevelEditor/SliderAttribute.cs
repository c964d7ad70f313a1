using System;

namespace RDLevelEditor
{
	public class SliderAttribute : Attribute
	{
		public SliderAttribute(string unit = null, string spriteName = null, bool showValue = false, string labelKey = null, float snapInterval = 0f)
		{
		}

		public SliderAttribute(float min, float max, bool showValue = false, string labelKey = null, float snapInterval = 0f)
		{
		}
	}
}
