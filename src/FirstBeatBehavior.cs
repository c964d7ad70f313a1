/// <summary>
/// Two first-beat behaviors, RunNormally and RunEventsOnPrebar, with the values 0 and 1.
/// </summary>
public enum FirstBeatBehavior
{
    RunNormally,
    RunEventsOnPrebar
}
