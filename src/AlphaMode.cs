/// <summary>
/// Two alpha choices, Normal and Inverted, with the default values 0 and 1.
/// </summary>
public enum AlphaMode
{
    Normal,
    Inverted
}
