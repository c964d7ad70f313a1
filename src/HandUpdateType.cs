/// <summary>
/// Which hands an update applies to, with a short variant for each side.
/// </summary>
public enum HandUpdateType
{
	LeftHand,
	RightHand,
	BothHands,
	LeftHandShort,
	RightHandShort
}
