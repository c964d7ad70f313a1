using System.Linq;

namespace RDLevelEditor
{
	public static class SpriteHeader
	{
		/// <summary>
		/// The index in the level's sprites of the y-th sprite of the room on that page; the sprite count when there is none.
		/// </summary>
		public static int GetSpriteDataIndex(int y, int pageIndex)
		{
			var sprites = scnEditor.instance.spritesData;
			var inRoom = sprites.Where(s => s.room == pageIndex).ToList();
			return y >= 0 && y < inRoom.Count ? sprites.IndexOf(inRoom[y]) : sprites.Count;
		}
	}
}
