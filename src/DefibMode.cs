/// <summary>
/// Five modes, Unmissable through Hard, with implicit values 0 to 4.
/// </summary>
public enum DefibMode
{
    Unmissable,
    VeryEasy,
    Easy,
    Normal,
    Hard
}
