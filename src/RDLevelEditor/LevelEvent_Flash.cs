using UnityEngine;
using System;

namespace RDLevelEditor
{
public class InspectorPanel_Flash : InspectorPanel
{
}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
public class LevelEvent_Flash : LevelEvent_Base, IDurationHaver
{
    // Properties are also serialized as JSON if they have this attribute.
    [Slider, JsonProperty("duration")]
    public SimpleDuration simpleDuration { get; set; } = SimpleDuration.Short;

    // This property uses non-standard serialization, so we can't add the [JsonProperty] tag here.
    // Avoid calling the respective setter anywhere in your custom event class.
    public float duration
    {
        // Derived from the slider; Long is 4 beats, Medium 2 and Short 1.
        get { return GetSimpleDurationCrotchets(simpleDuration); }
        set { throw new NotImplementedException(); }
    }

    public float GetSimpleDurationCrotchets(SimpleDuration simpleDuration)
    {
        switch (simpleDuration)
        {
            case SimpleDuration.Long: return 4;
            case SimpleDuration.Medium: return 2;
            case SimpleDuration.Short: return 1;
            // Only the three listed durations are valid; any other enum value throws.
            default: throw new ArgumentOutOfRangeException();
        }
    }

    public override void Run()
    {
        // Seconds are computed when Run is called, not when the beat arrives.
        var seconds = conductor.DurationBeatsToTime(beat - 1, GetSimpleDurationCrotchets(simpleDuration));

        foreach (var room in rooms)
        {
            RunOnBeat(() =>
            {
                vfx.Flash(room, time: seconds);
            });
        }
    }
}
}
