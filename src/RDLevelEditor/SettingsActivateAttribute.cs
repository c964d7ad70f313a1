/*
 * Attribute that takes a method name but stores nothing, so only its presence can be read.
 */
using System;

namespace RDLevelEditor
{
	public class SettingsActivateAttribute : Attribute
	{
		public SettingsActivateAttribute(string methodName)
		{
		}
	}
}
