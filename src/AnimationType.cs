/// <summary>
/// Three animation choices: Once, Loop and LoopOnBeat, valued 0 to 2.
/// </summary>
public enum AnimationType
{
    Once,
    Loop,
    LoopOnBeat
}
