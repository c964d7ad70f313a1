/*
 * Control attribute for a line of text given by a key. Height, font size and alignment default to
 * 28, 16 and middle-left, and padding defaults to 10 and can be set afterwards.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class DescriptionAttribute : Attribute
	{
		public readonly string key;
		public readonly float height;
		public readonly int fontSize;
		public readonly TextAnchor alignment;
		public float padding = 10f;

		public DescriptionAttribute(string key, float height = 28f, int fontSize = 16, TextAnchor alignment = TextAnchor.MiddleLeft)
		{
			this.key = key;
			this.height = height;
			this.fontSize = fontSize;
			this.alignment = alignment;
		}
	}
}
