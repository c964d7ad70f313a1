/// <summary>
/// An enum with one value, Default, which is also its zero value.
/// </summary>
public enum MultiplayerAppearance
{
	Default
}
