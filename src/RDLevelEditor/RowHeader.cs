using System.Linq;

namespace RDLevelEditor
{
	public static class RowHeader
	{
		/// <summary>
		/// The index in the level's rows of the y-th row of the room on that page; the row count when there is none.
		/// </summary>
		public static int GetRowDataIndex(int y, int pageIndex)
		{
			var rows = scnEditor.instance.rowsData;
			var inRoom = rows.Where(r => r.room == pageIndex).ToList();
			return y >= 0 && y < inRoom.Count ? rows.IndexOf(inRoom[y]) : rows.Count;
		}
	}
}
