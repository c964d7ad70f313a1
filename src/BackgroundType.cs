/// <summary>
/// Two background kinds, Color and Image, with the values 0 and 1.
/// </summary>
public enum BackgroundType
{
    Color,
    Image
}
