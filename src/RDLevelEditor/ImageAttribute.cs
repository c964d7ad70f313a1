/*
 * Control attribute for an image control, optionally for multiple images.
 */
using System;

namespace RDLevelEditor
{
	public class ImageAttribute : Attribute
	{
		public ImageAttribute(bool multiple = false, string labelKey = null)
		{
		}
	}
}
