/*
 * Player count setting: either one or two, two only, or one only.
 */
namespace RDLevelEditor
{
	public enum PlayerMode
	{
		OneOrTwoPlayers,
		TwoPlayers,
		OnePlayer
	}
}
