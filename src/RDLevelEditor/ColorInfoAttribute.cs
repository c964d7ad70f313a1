/*
 * Colour settings attribute: alpha is on and custom colours off unless the arguments say
 * otherwise.
 */
using System;

namespace RDLevelEditor
{
	public class ColorInfoAttribute : Attribute
	{
		public readonly bool hasAlpha;
		public readonly bool allowCustom;

		public ColorInfoAttribute(bool hasAlpha = true, bool allowCustom = false)
		{
			this.hasAlpha = hasAlpha;
			this.allowCustom = allowCustom;
		}
	}
}
