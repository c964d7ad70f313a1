/*
 * Edits a ColorOrPalette property with a ColorPicker. Setup tells the picker whether the value
 * stores alpha, and finishing an edit reports the change. UpdateUI and Save copy the
 * ColorOrPalette between the event and the picker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_Color : PropertyControl
    {
        public ColorPicker colorPicker;

        public override GameObject controlObject => colorPicker.gameObject;

        private ColorAttribute controlAttribute => (ColorAttribute) propertyInfo.controlAttribute;

        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            // Unless left alignment is requested, the anchors and pivot move to (1, 0.5) and the
            // position is zeroed, pinning the picker to the right-middle edge.
            if (!controlAttribute.alignToLeft)
            {
                var rect = colorPicker.GetComponent<RectTransform>();
                Vector2 c;
                rect.anchorMin = rect.anchorMax = rect.pivot = c = new Vector2(1f, 0.5f);
                rect.anchoredPosition = Vector2.zero;
            }

            colorPicker.onEndEdit += (s) =>
            {
                action.Invoke(null, "sndEditorValueChange");
            };
        }

        public override void Setup()
        {
            // Casts NullableUnderlying to ColorPropertyInfo; any other info type throws
            // InvalidCastException here.
            colorPicker.storesAlpha = ((ColorPropertyInfo) propertyInfo.NullableUnderlying).hasAlpha;
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            var colorValueOrPalette = (ColorOrPalette)GetEventValue(levelEvent);
            colorPicker.colorOrPalette = colorValueOrPalette;
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            var colorValueOrPalette = colorPicker.colorOrPalette;
            SetEventValue(levelEvent, colorValueOrPalette);
        }
    }
}
