/// <summary>
/// Three statuses, Pulsed, Rolling and Flat, with implicit values 0 to 2.
/// </summary>
public enum BeatboxStatus
{
    Pulsed,
    Rolling,
    Flat
}
