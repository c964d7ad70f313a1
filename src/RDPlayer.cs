/// <summary>
/// Player choices; Player1 and Player2 are aliases with the same values as P1 and P2 (0 and 1), so
/// each pair compares equal.
/// </summary>
public enum RDPlayer
{
	P1,
	P2,
	CPU,
	BOTH,
	NoChange,
	AutoDetect,
	Player1 = P1,
	Player2 = P2
}
