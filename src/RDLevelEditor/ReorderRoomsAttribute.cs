/*
 * Marker attribute; its constructor accepts a windows flag but stores nothing.
 */
using System;

namespace RDLevelEditor
{
	public class ReorderRoomsAttribute : Attribute
	{
		public ReorderRoomsAttribute(bool windows = false)
		{
		}
	}
}
