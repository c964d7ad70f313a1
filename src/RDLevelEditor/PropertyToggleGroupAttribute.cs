/*
 * Marks a property as a toggle group, optionally vertical and with a label key.
 */
using System;

namespace RDLevelEditor
{
	public class PropertyToggleGroupAttribute : Attribute
	{
		public PropertyToggleGroupAttribute(bool vertical = false, string labelKey = null)
		{
		}
	}
}
