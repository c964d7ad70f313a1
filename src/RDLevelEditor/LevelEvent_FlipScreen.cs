/*
 * Sets screen flipping for each chosen room on the event's beat. The two flags live in one array
 * (index 0 horizontal, index 1 vertical), but they are saved and loaded as flipX and flipY.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
public class InspectorPanel_FlipScreen : InspectorPanel
{
}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
public class LevelEvent_FlipScreen : LevelEvent_Base
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty("", "", null, "", false), FlipScreen]
    public bool[] flip { get; set; } = { true, false };

    public override string Encode()
    {
        var text = base.Encode();
        // Turns `, "flip": [true, false]` into `, "flipX": true, "flipY": false`. The text is
        // returned unchanged unless base.Encode produced exactly that spacing.
        return text.Replace(", \"flip\": [" + flip[0].ToString().ToLower() + ", " + flip[1].ToString().ToLower() + "]", ", \"flipX\": " + flip[0].ToString().ToLower() + ", \"flipY\": " + flip[1].ToString().ToLower());
    }

    public override void Decode(Dictionary<string, object> dict)
    {
        base.Decode(dict);
        // Both keys must be present, and the flags are written into the existing array.
        if (dict.ContainsKey("flipX") && dict.ContainsKey("flipY"))
        {
            flip[0] = bool.Parse(dict["flipX"].ToString());
            flip[1] = bool.Parse(dict["flipY"].ToString());
        }
    }

    public override void Run()
    {
        RunOnBeat(() =>
        {
            foreach (var room in rooms)
            {
                vfx.SetFlipScreenX(flip[0], room);
                vfx.SetFlipScreenY(flip[1], room);
            }
        });
    }
}
}
