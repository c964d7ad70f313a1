/*
 * Attribute taking minimum and maximum x and y for a two-float value.
 */
using System;

namespace RDLevelEditor
{
	public class Float2InfoAttribute : Attribute
	{
		public Float2InfoAttribute(float minX, float minY, float maxX, float maxY)
		{
		}
	}
}
