// Stand-in for tk2d's tk2dRuntime.TileMap namespace: the callers only import it, so it holds one empty type.
namespace tk2dRuntime.TileMap
{
	public static class BuilderUtil
	{
	}
}
