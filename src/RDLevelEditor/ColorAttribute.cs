/*
 * Control attribute for a colour control, with a left-alignment flag; the default for
 * ColorOrPalette properties.
 */
using System;

namespace RDLevelEditor
{
	public class ColorAttribute : Attribute
	{
		public bool alignToLeft;
	}
}
