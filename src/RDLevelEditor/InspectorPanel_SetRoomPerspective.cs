/*
 * Adds corner-picker bookkeeping to the room perspective event's inspector panel. On refresh the
 * event's used flags are pushed onto the corner control. On save they are read back into the
 * event. Each property is handled in the same loop as that step.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_SetRoomPerspective : InspectorPanel
    {
        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            // The event records which corner pickers were set, and that is
            // copied onto the cornerPositions control.
            LevelEvent_SetRoomPerspective eventCasted = (LevelEvent_SetRoomPerspective)levelEvent;
            foreach (Property property in properties)
            {
                if (property.name == nameof(eventCasted.cornerPositions))
                {
                    PropertyControl_SetRoomPerspective control = (PropertyControl_SetRoomPerspective)property.control;
                    // This must happen before property.UpdateUI on the same property, so the
                    // control redraws with the right pickers turned on.
                    control.positionPickersUsed = eventCasted.cornerPositionsUsed;
                }
                // Every property is refreshed here one by one, in place of a call to the base
                // refresh.
                property.UpdateUI(levelEvent);
            }
        }
        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_SetRoomPerspective eventCasted = (LevelEvent_SetRoomPerspective)levelEvent;
            foreach (Property property in properties)
            {
                if (property.name == nameof(eventCasted.cornerPositions))
                {
                    PropertyControl_SetRoomPerspective control = (PropertyControl_SetRoomPerspective)property.control;
                    // Copying the flags before property.Save keeps the event's used flags in step
                    // with the pickers when the corner values are written.
                    eventCasted.cornerPositionsUsed = control.positionPickersUsed;
                }
                property.Save(levelEvent);
            }
        }
    }
}
