/// <summary>
/// Hit outcomes, from clean hits and early-only or late-only hits to several kinds of miss.
/// </summary>
public enum HitType
{
	Hit,
	EarlyOnly,
	LateOnly,
	Miss,
	JustMiss,
	BigMiss,
	MissCompletely,
	AnyMiss,
	UNKNOWN
}
