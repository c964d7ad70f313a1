/*
 * Marks a property to be edited with the position picker; the constructor keeps none of its
 * options.
 */
using System;

namespace RDLevelEditor
{
	public class PositionPickerAttribute : Attribute
	{
		public PositionPickerAttribute(bool crosshair = false, bool allowNegative = false, string unit = null, bool percent = false, string labelKey = null)
		{
		}
	}
}
