/*
 * Edits a bool property with a Toggle whose caption text is clickable as well. Start copies the
 * Property's label into the caption. Clicks on the caption or the toggle report the change, and
 * values are loaded by parsing their text form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_Checkbox : PropertyControl
    {
        public Toggle checkbox;
        public Text text;
        public GameObject disabledIcon;

        public override GameObject controlObject => checkbox.gameObject;

        private CheckboxAttribute controlAttribute => (CheckboxAttribute) propertyInfo.controlAttribute;

        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            text.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Clicking the caption flips the toggle by hand, so the caption acts as part of
                // the hit area.
                checkbox.isOn = !checkbox.isOn;
                action.Invoke(null, "sndButtonClick");
            });
            
            RDStringToUIText.Apply(text);

            InspectorPanel.RegisterToggle(checkbox, action, sound: "sndButtonClick");
        }

        public override void Setup()
        {
            
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            var unconvertedValue = GetEventValue(levelEvent);
            // Goes through ToString and bool.Parse, so the value must print as "True" or "False"
            // in any letter case. Any other text throws FormatException.
            checkbox.isOn = bool.Parse(unconvertedValue.ToString());
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            var convertedBoolValue = checkbox.isOn;
            SetEventValue(levelEvent, convertedBoolValue);
        }

        public void ShowDisabledIcon(bool active)
        {
            // Shows the icon when active is false and hides it when active is true. A missing icon
            // is skipped.
            if (disabledIcon != null) disabledIcon.SetActive(!active);
        }

        /// <summary>
        /// Start runs after Create has assigned parentProperty, so label can be read. Without a
        /// Property label, the prefab's text stays.
        /// </summary>
        private void Start()
        {
            if (label != null) {
                text.text = label.text;
            }
        }
    }
}
