/*
 * On its beat, calls AdvanceGameover on the game's rank screen; the description property is always
 * false and exists to carry a Description attribute with an editor text key.
 */
using UnityEngine;

namespace RDLevelEditor
{
public class InspectorPanel_FinishLevel : InspectorPanel
{
}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
public class LevelEvent_FinishLevel : LevelEvent_Base
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty("", "", null, "", false), Description("editor.FinishLevel.description", 84, 16)]
    public bool description => false;

    public override void Run()
    {
        RunOnBeat(() =>
        {
            game.rankscreen.AdvanceGameover();
        });
    }
}
}
