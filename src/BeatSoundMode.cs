/// <summary>
/// Three beat sound modes, NoMods through CustomPitchForEachBeat, with implicit values 0 to 2.
/// </summary>
public enum BeatSoundMode
{
    NoMods,
    HighPitchOnFirstBeat,
    CustomPitchForEachBeat
}
