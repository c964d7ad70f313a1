/// <summary>
/// Two shadow row styles: Individualistic and NoShadowRows.
/// </summary>
public enum ShadowRowStyle
{
	Individualistic,
	NoShadowRows
}
