/*
 * Timeline bookmark: a bar-and-beat position paired with a colour index.
 */
namespace RDLevelEditor
{
	public class BookmarkData
	{
		public BarAndBeat barAndBeat;
		public int colorIndex;

		public BookmarkData(BarAndBeat barAndBeat, int colorIndex)
		{
			this.barAndBeat = barAndBeat;
			this.colorIndex = colorIndex;
		}
	}
}
