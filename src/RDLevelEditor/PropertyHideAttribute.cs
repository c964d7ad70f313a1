/*
 * Marks a property to hide, optionally naming a method.
 */
using System;

namespace RDLevelEditor
{
	public class PropertyHideAttribute : Attribute
	{
		public PropertyHideAttribute(string methodName = null)
		{
		}
	}
}
