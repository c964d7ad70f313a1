/// <summary>
/// Five bend states, Straight through ReleaseNoSpring, with implicit values 0 to 4.
/// </summary>
public enum BananaBend
{
    Straight,
    Pull,
    Release,
    PullLittle,
    ReleaseNoSpring
}
