/*
 * Loads and saves status sign properties and relabels the duration unit as beats or seconds,
 * depending on useBeats.
 */
using UnityEngine;

namespace RDLevelEditor {
    public class InspectorPanel_ShowStatusSign : InspectorPanel {
        public override void UpdateUIProperties(LevelEvent_Base levelEvent) {
            LevelEvent_ShowStatusSign statusEvent = (LevelEvent_ShowStatusSign)levelEvent;

            foreach (var p in properties) {
                if (p.name == "duration") {
                    ((PropertyControl_InputField)p.control).unit.text = statusEvent.useBeats ? RDString.Get("editor.beats") : RDString.Get("editor.unit.s");
                }
                p.UpdateUI(levelEvent);
            }
        }

        public override void SaveProperties(LevelEvent_Base levelEvent) {
            LevelEvent_ShowStatusSign statusEvent = (LevelEvent_ShowStatusSign)levelEvent;

            // All properties are saved first, so the unit label below reflects the newly saved
            // useBeats.
            foreach (var p in properties) {
                p.Save(levelEvent);
            }

            foreach (var p in properties) {
                if (p.name == "duration") {
                    ((PropertyControl_InputField)p.control).unit.text = statusEvent.useBeats ? RDString.Get("editor.beats") : RDString.Get("editor.unit.s");
                }
            }
        }
    }
}
