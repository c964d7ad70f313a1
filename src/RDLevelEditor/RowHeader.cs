using System;

namespace RDLevelEditor
{
	public static class RowHeader
	{
		public static int GetRowDataIndex(int y, int pageIndex)
		{
			throw new NotImplementedException("gap");
		}
	}
}
