using System;

namespace RDLevelEditor
{
	public static class SpriteHeader
	{
		public static int GetSpriteDataIndex(int y, int pageIndex)
		{
			throw new NotImplementedException("gap");
		}
	}
}
