/*
 * Attribute that takes X and Y bounds but stores none of them.
 */
using System;

namespace RDLevelEditor
{
	public class Vector2InfoAttribute : Attribute
	{
		public Vector2InfoAttribute(float minX, float minY, float maxX, float maxY)
		{
		}
	}
}
