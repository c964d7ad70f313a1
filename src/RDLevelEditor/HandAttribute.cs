/*
 * Marker control attribute for a hand control; its label key argument is optional.
 */
using System;

namespace RDLevelEditor
{
	public class HandAttribute : Attribute
	{
		public HandAttribute(string labelKey = null)
		{
		}
	}
}
