/*
 * Control attribute for a text input, the default for int, float and string properties; it stores
 * an optional unit string.
 */
using System;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InputFieldAttribute : Attribute
	{
		public readonly string unit;

		public InputFieldAttribute(string unit = null, InputField.LineType lineType = InputField.LineType.SingleLine, int width = 40, int height = 14, bool multiline = false, bool wide = false, string labelKey = null)
		{
			this.unit = unit;
		}
	}
}
