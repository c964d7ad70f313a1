/// <summary>
/// Names the drawing modes a sprite can be given, with None first.
/// </summary>
public enum SpriteMode
{
	None,
	Glow,
	Outline,
	Silhouette
}
