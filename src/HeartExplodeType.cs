/// <summary>
/// Heart explosion modes: GatherAndCeil, Instant, or Disabled for none.
/// </summary>
public enum HeartExplodeType
{
	GatherAndCeil,
	Instant,
	Disabled
}
