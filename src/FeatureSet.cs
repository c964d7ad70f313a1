/// <summary>
/// Two feature sets, Desktop and SteamDeck, with the default values 0 and 1.
/// </summary>
public enum FeatureSet
{
    Desktop,
    SteamDeck
}
