/// <summary>
/// Three choices: No, Yes and TotalConfidence, with implicit values 0 to 2.
/// </summary>
public enum LordatiaOffsetAccuracy
{
    No,
    Yes,
    TotalConfidence
}
