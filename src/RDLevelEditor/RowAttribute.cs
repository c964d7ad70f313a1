using System;

namespace RDLevelEditor
{
	public class RowAttribute : Attribute
	{
		public RowAttribute(bool includesNone = false)
		{
		}
	}
}
