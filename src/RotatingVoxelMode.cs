/// <summary>
/// Enum with four modes: Heart, BrokenHeart, Baseball and ZenGarden.
/// </summary>
public enum RotatingVoxelMode
{
	Heart,
	BrokenHeart,
	Baseball,
	ZenGarden
}
