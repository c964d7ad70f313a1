/*
 * Switches the transition toggle group on the hide-row inspector to match the chosen visibility
 * mode. Full is offered only when the row is set to Visible; every other mode offers just Smooth
 * and Instant. UpdateUIProperties swaps the options before each property redraws, and
 * SaveProperties swaps them before each property writes back to the event, so a choice that no
 * longer applies is not saved.
 */
using Newtonsoft.Json;
using RDTools;

namespace RDLevelEditor
{
    public class InspectorPanel_HideRow : InspectorPanel
    {
        /// <summary>
        /// Smooth and Instant sit at the same indexes as in defaultOptions, so a selection at index
        /// 0 or 1 keeps its meaning when the options are swapped.
        /// </summary>
        private TransitionType[] visibleOptions = new TransitionType[3]
        {
            TransitionType.Smooth,
            TransitionType.Instant,
            TransitionType.Full
        };
        private TransitionType[] defaultOptions = new TransitionType[2]
        {
            TransitionType.Smooth,
            TransitionType.Instant
        };

        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_HideRow rowEvent = (LevelEvent_HideRow)levelEvent;

            foreach (Property p in this.properties)
            {
                if (p.name == "transition")
                {
                    PropertyControl_ToggleGroup toggleGroup = (PropertyControl_ToggleGroup)p.control;
                    var options = rowEvent.show == RowVisibilityMode.Visible ? this.visibleOptions : this.defaultOptions;

                    // With these arrays, the option count differs only when the mode moves into or
                    // out of Visible.
                    if (toggleGroup.toggleOptions.Length != options.Length)
                    {
                        toggleGroup.SetToggleOptions(options);
                    }
                }

                p.UpdateUI(levelEvent);
            }
        }

        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_HideRow rowEvent = (LevelEvent_HideRow)levelEvent;

            foreach (Property p in this.properties)
            {
                if (p.name == "transition")
                {
                    PropertyControl_ToggleGroup toggleGroup = (PropertyControl_ToggleGroup)p.control;
                    var options = rowEvent.show == RowVisibilityMode.Visible ? this.visibleOptions : this.defaultOptions;

                    if (toggleGroup.toggleOptions.Length != options.Length)
                    {
                        // Example: Full is selected (index 2) and show changes to Hidden; after
                        // the swap only two options remain, 2 >= 2, so the selection falls back to
                        // Smooth before saving.
                        int index = RDEditorUtils.GetIndexFromActiveToggle(toggleGroup.toggleGroup);
                        toggleGroup.SetToggleOptions(options);
                        if (index >= toggleGroup.toggleOptions.Length)
                        {
                            RDEditorUtils.SetValue(toggleGroup.toggleGroup, options[0].ToString());
                        }
                    }
                }

                p.Save(levelEvent);
            }
        }
    }
}
