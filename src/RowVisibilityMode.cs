/// <summary>
/// Four row visibility choices: visible, hidden, only row, only character.
/// </summary>
public enum RowVisibilityMode
{
	Visible,
	Hidden,
	OnlyRow,
	OnlyCharacter
}
