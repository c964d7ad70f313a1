/// <summary>
/// Lists the SyncoStyle values, of which Chirp is the only one.
/// </summary>
public enum SyncoStyle
{
	Chirp
}
