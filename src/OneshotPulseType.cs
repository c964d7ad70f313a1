/// <summary>
/// Pulse shapes for a oneshot: wave, square, triangle, heart, or none.
/// </summary>
public enum OneshotPulseType
{
	Wave,
	Square,
	Triangle,
	Heart,
	None
}
