/// <summary>
/// Names the wave kinds, from BoomAndRush to Single, in declared order.
/// </summary>
public enum WaveType
{
	BoomAndRush,
	Ball,
	Spring,
	Spike,
	SpikeHuge,
	Single
}
