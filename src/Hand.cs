/// <summary>
/// Which hand or player an action targets: left, right, both, or a player.
/// </summary>
public enum Hand
{
	Left,
	Right,
	Both,
	Player1,
	Player2
}
