/// <summary>
/// Three border styles, None, Outline and Glow, with implicit values 0 to 2.
/// </summary>
public enum BorderType
{
    None,
    Outline,
    Glow
}
