/// <summary>
/// Timing buckets from very early (-2) through perfect (0) to very late (2).
/// </summary>
public enum OffsetType
{
	VeryEarly = -2,
	SlightlyEarly = -1,
	Perfect = 0,
	SlightlyLate = 1,
	VeryLate = 2
}
