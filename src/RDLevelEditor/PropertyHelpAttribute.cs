/*
 * Marks a property with a help key.
 */
using System;

namespace RDLevelEditor
{
	public class PropertyHelpAttribute : Attribute
	{
		public PropertyHelpAttribute(string key)
		{
		}
	}
}
