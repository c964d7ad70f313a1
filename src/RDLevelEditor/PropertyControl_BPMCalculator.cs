/*
 * Edits a float property through a text field that a BPM calculator widget can fill. A tempo
 * computed by the calculator is written into the field, and finishing an edit reports the change
 * and redraws the timeline. Save parses the text and clamps it into the property's min–max range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_BPMCalculator : PropertyControl
    {
        public Text beatsPerMinuteText;
        public InputField inputField;
        public BPMCalculator bpmCalculator;

        public override GameObject controlObject => gameObject;
        
        private BPMCalculatorAttribute controlAttribute => (BPMCalculatorAttribute) propertyInfo.controlAttribute;
        private FloatPropertyInfo floatPropertyInfo => (FloatPropertyInfo) propertyInfo;
        
        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            beatsPerMinuteText.text = RDString.Get("editor.beatsPerMinute");
            
            // Assigning the callback replaces any earlier one. The calculator's result only
            // appears in the field and reaches the event when Save runs.
            bpmCalculator.onBeatsPerMinuteUpdated = s =>
            {
                inputField.text = s.ToString();
            };

            inputField.onEndEdit.AddListener(_ =>
            {
                action.Invoke(() =>
                {
                    // Passed as the change action's callback, so the timeline redraws after the
                    // change.
                    bpmCalculator.currentInspectorPanel.timeline.UpdateUI(false);
                }, "sndEditorValueChange");
            });
        }

        public override void Setup()
        {
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            var unconvertedValue = GetEventValue(levelEvent);
            inputField.text = unconvertedValue.ToString();
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            var unconvertedValue = inputField.text;
            // float.Parse uses the current culture and throws on text it cannot read, such as an
            // empty field. For example, with min 0 and max 300, "450" is stored as 300.
            object valueObject = Mathf.Clamp(float.Parse(unconvertedValue), floatPropertyInfo.min, floatPropertyInfo.max);
            
            SetEventValue(levelEvent, valueObject);
        }
    }
}
