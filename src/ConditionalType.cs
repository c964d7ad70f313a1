/// <summary>
/// Conditional kinds with explicit values; 1 and 2 are skipped, so casts must match these numbers.
/// </summary>
public enum ConditionalType
{
    LastHit = 0,
    Language = 3,
    Custom = 4,
    TimesExecuted = 5,
    PlayerMode = 6,
    Narration = 7,
    Composite = 8
}
