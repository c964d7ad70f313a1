/// <summary>
/// Six content layout modes, Center through Real, with implicit values 0 to 5.
/// </summary>
public enum ContentMode
{
    Center,
    ScaleToFill,
    AspectFit,
    AspectFill,
    Tiled,
    Real
}
