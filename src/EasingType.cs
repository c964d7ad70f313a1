/// <summary>
/// Two easing repeat styles, Repeat and Mirror, with the values 0 and 1.
/// </summary>
public enum EasingType
{
    Repeat,
    Mirror
}
