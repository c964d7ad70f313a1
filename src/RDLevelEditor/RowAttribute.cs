/*
 * Attribute for row fields; it stores includesNone, false unless given, for code that reads it.
 */
using System;

namespace RDLevelEditor
{
	public class RowAttribute : Attribute
	{
		public readonly bool includesNone;

		public RowAttribute(bool includesNone = false)
		{
			this.includesNone = includesNone;
		}
	}
}
