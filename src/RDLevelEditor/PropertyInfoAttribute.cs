/*
 * Holds a label localization key and an EnableIf string for a property.
 */
using System;

namespace RDLevelEditor
{
	public class PropertyInfoAttribute : Attribute
	{
		public string LabelLocalization { get; set; }
		public string EnableIf { get; set; }
	}
}
