/// <summary>
/// Four difficulty levels, Tutorial through Challenge, with implicit values 0 to 3.
/// </summary>
public enum Difficulty
{
    Tutorial,
    Normal,
    Hard,
    Challenge
}
