/// <summary>
/// How a Background animates: looping frames, or frames restarted on every beat.
/// </summary>
public enum FollowBeatType
{
	None,
	HeadbobStyle
}
