/*
 * Keeps a change-character event and its inspector controls in agreement whenever the panel loads
 * from the event or saves back to it. The `character` picker and the hidden `customCharacter`
 * string can disagree, so both directions go through one routine. It first reconciles the picker
 * with the event, then refreshes the custom-name field, and finally pushes every property one way.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_ChangeCharacter : InspectorPanel
    {
        /// <summary>
        /// Shared by load and save: `isUI` true fills controls from the event, false writes
        /// controls into the event; the reconciliation steps run in both cases.
        /// </summary>
        private void checkForCC(LevelEvent_Base levelEvent, bool isUI)
        {
            var chgChar = (LevelEvent_ChangeCharacter) levelEvent;

            // Kept so later steps can tell whether the custom name changed during this pass and
            // restore it if the picker dropped it.
            string originalCC = chgChar.customCharacter;

            foreach (var prop in properties)
            {
                // fix for when designated character enum and customCharacter are not in sync
                if (prop.name == "character")
                {
                    var cp = ((PropertyControl_CharacterPicker)prop.control).characterPicker;

                    // load event values into character picker if UI
                    if (isUI)
                    {
                        // Only on load is the picker seeded from the event; on save the picker's
                        // current choice is what gets reconciled.
                        cp.SetCharacter(chgChar.character, chgChar.customCharacter);
                    }

                    // A built-in character wins: the custom name is cleared so the event never
                    // carries both.
                    if (cp.character != Character.Custom)
                    {
                        chgChar.customCharacter = "";
                        chgChar.character = cp.character;
                    }
                    else if (cp.customCharacter.IsNullOrEmpty() && !originalCC.IsNullOrEmpty())
                    {
                        cp.SetCharacter(Character.Custom, originalCC);
                    }
                    else if (!cp.customCharacter.IsNullOrEmpty() && cp.customCharacter != originalCC)
                    {
                        chgChar.customCharacter = cp.customCharacter;
                    }
                    else if (cp.customCharacter != originalCC)
                    {
                        cp.SetCharacter(Character.Samurai);
                        chgChar.customCharacter = "";
                        chgChar.character = Character.Samurai;
                    }
                }

                // update CC input field
                if (originalCC != chgChar.customCharacter && prop.name == "customCharacter")
                {
                    ((PropertyControl_InputField)prop.control).inputField.text = chgChar.customCharacter;
                }

                // editor: push either from UI or from event to each other
                if (isUI)
                {
                    prop.UpdateUI(levelEvent);
                }
                else
                {
                    prop.Save(levelEvent);
                }
            }
        }

        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            checkForCC(levelEvent, true);
        }

        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            checkForCC(levelEvent, false);
        }
    }
}
