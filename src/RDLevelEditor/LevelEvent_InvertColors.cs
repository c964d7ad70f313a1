/*
 * Defines the screen event that turns color inversion on or off in each of its rooms on the
 * event's beat.
 */
using Newtonsoft.Json;
using RDTools;

namespace RDLevelEditor
{
    [LevelEventInfo(typeof(LevelEvent_InvertColors), LevelEventCategory.Screen, -1073741824, false, RoomsUsage.ManyRoomsAndOnTop, LevelEventExecutionTime.OnBar, -10, false)]
    public class LevelEvent_InvertColors : LevelEvent_Base
    {
        [JsonProperty("enable")]
        [PropertyToggleGroup(true, "editor.InvertColors.enable")]
        public bool enable { get; set; } = true;

        public override void Run()
        {
            // One beat callback is scheduled for each room, and foreach gives each closure its own
            // room value.
            foreach (int room in rooms)
            {
                RunOnBeat(() =>
                {
                    vfx.InvertScreenColors(enable, room);
                });
            }
        }

        public override string GetTooltipText()
        {
            return RDString.Get(enable ? "editor.InvertColors.enable.on" : "editor.InvertColors.enable.off");
        }
    }
}
