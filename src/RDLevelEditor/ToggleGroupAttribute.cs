/*
 * Attribute whose only stored setting is the values array. Either constructor sets it, and it
 * stays null when not given; the layout and label parameters are accepted and not stored.
 */
using System;

namespace RDLevelEditor
{
	public class ToggleGroupAttribute : Attribute
	{
		public string[] values { get; set; }

		public ToggleGroupAttribute(bool vertical = false, string offLabel = null, string onLabel = null, string[] values = null, bool wide = false, string labelKey = null, int height = 14)
		{
			this.values = values;
		}

		public ToggleGroupAttribute(string[] values)
		{
			this.values = values;
		}
	}
}
