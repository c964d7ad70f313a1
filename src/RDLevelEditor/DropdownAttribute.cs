/*
 * Control attribute for a dropdown, the default for enum properties. Options come either as a
 * string array or as arbitrary objects turned into their ToString text.
 */
using System;
using System.Linq;

namespace RDLevelEditor
{
	public class DropdownAttribute : Attribute
	{
		public readonly string[] options;
		public readonly bool defaultOptions;

		public DropdownAttribute(string[] options = null, bool localize = false, string labelKey = null, bool defaultOptions = false)
		{
			this.options = options;
			this.defaultOptions = defaultOptions;
		}

		/// <summary>
		/// This params form leaves defaultOptions false.
		/// </summary>
		public DropdownAttribute(params object[] options)
		{
			this.options = options.Select(o => o.ToString()).ToArray();
		}
	}
}
