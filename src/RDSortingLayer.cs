/// <summary>
/// Sorting layer choices; their enum names are used as renderer sorting layer names.
/// </summary>
public enum RDSortingLayer
{
	Default,
	Background,
	BackgroundB,
	BackgroundParticles,
	Foreground
}
