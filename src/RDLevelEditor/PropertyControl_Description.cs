/*
 * Shows a static localized text block that holds no event value, so UpdateUI and Save do nothing.
 * AddListeners pads the text horizontally, sets its alignment and its text from the attribute's
 * key, and sizes the control to the attribute's height.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_Description : PropertyControl
    {
        public Text text;

        public override GameObject controlObject => text.gameObject;

        private DescriptionAttribute controlAttribute => (DescriptionAttribute) propertyInfo.controlAttribute;

        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            RectTransform rect = text.GetComponent<RectTransform>();
            
            // Pads both sides equally: the left offset is +padding and the right offset is
            // -padding. For example, padding 10 insets the text 10 pixels from each edge.
            rect.offsetMin = new Vector2(controlAttribute.padding, rect.offsetMin.y);
            rect.offsetMax = new Vector2(-controlAttribute.padding, rect.offsetMax.y);
            
            text.alignment = controlAttribute.alignment;
            text.text = RDString.Get(controlAttribute.key);
            
            RDStringToUIText.Apply(text);

            // With the default arguments, both this control and the text object are resized, but
            // the Property is not updated and no relayout is forced.
            SetPropertyControlHeight(controlAttribute.height);
        }

        public override void Setup()
        {
            var notCallable = propertyInfo.propertyInfo.SetMethod == null && 
                              propertyInfo.propertyInfo.GetMethod.GetCustomAttribute<System.Runtime.CompilerServices.CompilerGeneratedAttribute>() == null;
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            // Stub 
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            // Stub
        }
    }
}
