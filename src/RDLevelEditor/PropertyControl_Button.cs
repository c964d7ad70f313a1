/*
 * Shows a button with a caption and stores no value, so UpdateUI and Save leave the event
 * untouched. AddListeners takes the caption from the attribute's localization key, or from its
 * method name when the key is empty.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_Button : PropertyControl
    {
        public Button button;
        public Text text;

        public override GameObject controlObject => button.gameObject;

        private ButtonAttribute controlAttribute => (ButtonAttribute) propertyInfo.controlAttribute;

        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            // The key wins when it is non-empty; otherwise the raw methodName is shown without
            // translation.
            text.text = RDUtils.IsNullOrEmpty(controlAttribute.key) ? 
                controlAttribute.methodName : 
                RDString.Get(controlAttribute.key);
            
            RDStringToUIText.Apply(text);
        }

        public override void Setup()
        {
            var notCallable = propertyInfo.propertyInfo.SetMethod == null && 
                              propertyInfo.propertyInfo.GetMethod.GetCustomAttribute<CompilerGeneratedAttribute>() == null;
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
