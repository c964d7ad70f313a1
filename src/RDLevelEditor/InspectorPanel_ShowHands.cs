/*
 * Keeps the action dropdown of the hands inspector in step with the chosen hand: Both offers the
 * four grab actions, and any other hand offers Show and Hide. The option list is swapped before
 * each property loads or saves, so the action index always refers to the list that matches the
 * hand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class InspectorPanel_ShowHands : InspectorPanel
    {
        private readonly HandAction[] defaultHandActions = new HandAction[] {
            HandAction.Show,
            HandAction.Hide,
        };

        private readonly HandAction[] bothHandActions = new HandAction[] {
            HandAction.GrabBlue,
            HandAction.GrabPurple,
            HandAction.GrabRed,
            HandAction.GrabTeal,
        };

        public override void UpdateUIProperties(LevelEvent_Base levelEvent) {
            LevelEvent_ShowHands hands = (LevelEvent_ShowHands)levelEvent;


            foreach (var p in properties) {
                if (p.name == "action") {
                    PropertyControl_Dropdown dropdown = (PropertyControl_Dropdown)p.control;

                    var newOptions = hands.hand == Hand.Both ? bothHandActions : defaultHandActions;

                    // The two option sets differ in length (4 and 2), so comparing lengths tells
                    // which set is loaded.
                    if (dropdown.dropdownOptions.Length != newOptions.Length) {
                        dropdown.SetDropdownOptions(newOptions);
                    }
                }
                p.UpdateUI(levelEvent);
            }
        }

        public override void SaveProperties(LevelEvent_Base levelEvent) {
            LevelEvent_ShowHands hands = (LevelEvent_ShowHands)levelEvent;


            foreach (var p in properties) {
                if (p.name == "action") {
                    PropertyControl_Dropdown dropdown = (PropertyControl_Dropdown)p.control;

                    var newOptions = hands.hand == Hand.Both ? bothHandActions : defaultHandActions;

                    if (dropdown.dropdownOptions.Length != newOptions.Length) {
                        // The index is kept, not the action itself: going from four grab options
                        // to two keeps index 0 or 1, but index 2 or 3 is not restored.
                        int selectedValue = dropdown.dropdown.value;

                        dropdown.SetDropdownOptions(newOptions);

                        if (selectedValue < newOptions.Length) { // keep the previous value while it is within the new options.
                            dropdown.dropdown.value = selectedValue;
                        }
                    }
                }
                p.Save(levelEvent);
            }
        }
    }
}
