/*
 * Control attribute for the expression position picker, the default for FloatExpression2. It keeps
 * crosshair and percent flags, both off by default.
 */
using System;

namespace RDLevelEditor
{
	public class ExpPositionPickerAttribute : Attribute
	{
		public readonly bool crosshair;
		public readonly bool percent;

		public ExpPositionPickerAttribute(bool crosshair = false, bool percent = false, bool hideUnits = false, string labelKey = null)
		{
			this.crosshair = crosshair;
			this.percent = percent;
		}
	}
}
