/*
 * Edits a FloatExpression2 position with an ExpPositionPicker whose x and y fields report a change
 * when edited. When the attribute's percent flag is set, values are shown multiplied by 100 and
 * divided back on save, and the units button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_ExpPositionPicker : PropertyControl
    {
        public ExpPositionPicker expPositionPicker;

        private bool percent;

        public override GameObject controlObject => expPositionPicker.gameObject;

        private ExpPositionPickerAttribute controlAttribute => (ExpPositionPickerAttribute) propertyInfo.controlAttribute;
        
        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            expPositionPicker.crosshair.SetActive(controlAttribute.crosshair);
            percent = controlAttribute.percent;

            expPositionPicker.units.GetComponent<Button>().enabled = !percent;

            expPositionPicker.x.onEndEdit.AddListener(_ =>
            {
                // Passes a sound only when the picker's PlayOnEndEdit is set; otherwise it passes
                // null.
                action.Invoke(null, expPositionPicker.PlayOnEndEdit ? "sndEditorValueChange" : null);
            });

            expPositionPicker.y.onEndEdit.AddListener(_ =>
            {
                action.Invoke(null, expPositionPicker.PlayOnEndEdit ? "sndEditorValueChange" : null);
            });
        }

        public override void Setup()
        {
            
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            // A value that is null or not a FloatExpression2 falls back to default.
            var unconvertedValue = GetEventValue(levelEvent) as FloatExpression2? ?? default;
            expPositionPicker.percent = unconvertedValue * (percent ? 100 : 1);
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            // For example, in percent mode a shown 50 becomes 0.5 before clamping.
            var unconvertedValue = expPositionPicker.percent / (percent ? 100 : 1);
            // Clamped by the property info, then written back to the picker so the fields show the
            // clamped result.
            var convertedBoolValue = ((FloatExpression2PropertyInfo) propertyInfo.NullableUnderlying).Clamp(unconvertedValue);
            expPositionPicker.percent = convertedBoolValue * (percent ? 100 : 1);
            
            SetEventValue(levelEvent, convertedBoolValue);
        }
    }
}
