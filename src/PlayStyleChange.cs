/// <summary>
/// Options for how and when a play style change is applied.
/// </summary>
public enum PlayStyleChange
{
	Normal,
	OnNextBar,
	Immediately,
	ExtraImmediately,
	Prolong,
	Loop,
	BeatLoopOnly
}
