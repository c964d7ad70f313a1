/*
 * Attribute whose constructor takes a min, a max and a label key but stores none of them.
 */
using System;

namespace RDLevelEditor
{
	public class SetRoomPerspectiveAttribute : Attribute
	{
		public SetRoomPerspectiveAttribute(float min, float max, string labelKey = null)
		{
		}
	}
}
