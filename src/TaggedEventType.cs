/// <summary>
/// Chooses which tagged events run: all of them, only sounds, or only events.
/// </summary>
public enum TaggedEventType
{
	All,
	OnlySound,
	OnlyEvents
}
