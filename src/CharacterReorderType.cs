/// <summary>
/// Three reorder styles, Smooth, Instant and None, with implicit values 0 to 2.
/// </summary>
public enum CharacterReorderType
{
    Smooth,
    Instant,
    None
}
