/// <summary>
/// Names the tile types: None or Horizontal.
/// </summary>
public enum TileType
{
	None,
	Horizontal
}
