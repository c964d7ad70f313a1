/*
 * Enum settings attribute taking an allowNull argument, false by default.
 */
using System;

namespace RDLevelEditor
{
	public class EnumInfoAttribute : Attribute
	{
		public EnumInfoAttribute(bool allowNull = false)
		{
		}
	}
}
