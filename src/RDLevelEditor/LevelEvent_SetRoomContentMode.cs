/*
 * Sets a room's content mode on the event's beat. Both the tooltip and the editor control group
 * use the room layout.
 */
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, order = -10)]
    public class LevelEvent_SetRoomContentMode : LevelEvent_Base
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [ToggleGroup(false, null, null, new string[] { nameof(ContentMode.Center), nameof(ContentMode.AspectFill), nameof(ContentMode.Real) }, true, null, 28)]
        public ContentMode mode { get; set; }

        public override void Run()
        {
            RunOnBeat(delegate
            {
                // y is used as the room index here, so it must be a valid index into game.rooms.
                game.rooms[y].contentMode = mode;
            });
        }

        public override string CustomControlName()
        {
            return "Room";
        }

        public override string GetTooltipText()
        {
            // Tooltip is only the localized mode name.
            return RDString.GetEnumValue(mode);
        }
    }
}
