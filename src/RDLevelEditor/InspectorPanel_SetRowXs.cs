/*
 * Syncs the row-pattern event's syncopated beat with its beat-modifier control in both directions.
 * Save also sets the swing slider's snap step from the editor's beat denominator. After saving,
 * the row's classic timeline controls are redrawn.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_SetRowXs : InspectorPanel
    {
        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_SetRowXs eventCasted = (LevelEvent_SetRowXs)levelEvent;
            foreach (Property property in properties)
            {
                if (property.name == nameof(eventCasted.pattern))
                {
                    PropertyControl_BeatModifiers control = (PropertyControl_BeatModifiers)property.control;
                    // The control needs syncoBeat before redrawing, because syncoBeat has no
                    // control of its own; -1 means no syncopated beat.
                    control.syncoBeat = eventCasted.syncoBeat;
                }
                property.UpdateUI(levelEvent);
            }
        }
        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_SetRowXs eventCasted = (LevelEvent_SetRowXs)levelEvent;
            foreach (Property property in properties)
            {
                if (property.name == nameof(eventCasted.pattern))
                {
                    PropertyControl_BeatModifiers control = (PropertyControl_BeatModifiers)property.control;
                    // The chosen syncopated beat lives on the pattern control and is written back
                    // here, so EnableIfSynco sees it.
                    eventCasted.syncoBeat = control.syncoBeat;
                }
                if (property.name == nameof(eventCasted.syncoSwing))
                {
                    PropertyControl_Slider control = (PropertyControl_Slider)property.control;
                    // Snap step follows the editor's beat denominator, for example a denominator
                    // of 4 gives steps of 0.25 on the 0 to 1 swing range.
                    control.snapInterval = 1f / editor.denominator;
                }
                property.Save(levelEvent);
            }
            // Runs once after all properties are saved, so the timeline redraws from the final
            // pattern and syncopation values.
            timeline.UpdateClassicControlsForRow(((LevelEvent_SetRowXs)levelEvent).row);
        }
    }
}
