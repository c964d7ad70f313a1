/// <summary>
/// Per-letter text effects: none, shake, wave, rainbow or swirl.
/// </summary>
public enum LetterMovementType
{
	None,
	Shake,
	Wave,
	Rainbow,
	Swirl
}
