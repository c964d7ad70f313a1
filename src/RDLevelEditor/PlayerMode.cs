namespace RDLevelEditor
{
	public enum PlayerMode
	{
		OneOrTwoPlayers,
		OnePlayer,
		TwoPlayers
	}
}
