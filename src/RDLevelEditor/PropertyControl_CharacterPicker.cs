/*
 * Edits either a Character enum value or an expression string through a CharacterPicker widget;
 * the attribute's returnsExpression flag decides which. A text input handles custom expressions,
 * and an optional browse button imports a custom character from JSON. AddListeners copies the
 * attribute's options onto the picker and wires each widget to report changes. UpdateUI loads the
 * event value into the picker and Save reads it back. Expression mode needs row data from
 * SetRowData, because UpdateUI and the expression list both do nothing without it.
 */
using System.IO;
using SFB;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_CharacterPicker : PropertyControl
    {
        public CharacterPicker characterPicker;
        public Button browse;
        public InputField customInput;
        public GameObject inputContainer;
        public Button switchDropdown;

        /// <summary>
        /// Stored only in expression mode. It supplies the character whose expressions are listed.
        /// </summary>
        private LevelEvent_MakeRow rowData;

        /// <summary>
        /// Passed to ShowExpressionsForCharacter. These flags are set only through SetNoneOption
        /// and SetNewOption, not from the attribute.
        /// </summary>
        private bool includeNoneOption;
        private bool includeNewOption;

        public override GameObject controlObject => characterPicker.gameObject;

        private CharacterPickerAttribute controlAttribute => (CharacterPickerAttribute) propertyInfo.controlAttribute;
        
        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            if (controlAttribute.showFilePicker)
            {
                var charPickerRect = characterPicker.GetComponent<RectTransform>();
                // Pulls the picker's right edge in by 28 pixels to leave room for the browse
                // button.
                charPickerRect.offsetMax = new Vector2(-28, charPickerRect.offsetMax.y);

                browse.onClick.AddListener(() =>
                {
                    // The change is reported even when the dialog is cancelled or the import
                    // fails.
                    OnFilePicker();
                    action.Invoke();
                });
                
                // Added only when custom characters are allowed. When a custom name is entered,
                // the character is loaded from CustomCharactersPath/name/name.json if that folder
                // and file exist. The change is reported either way.
                if (controlAttribute.includesCustomChars) characterPicker.onEndEdit += (a, b, c) =>
                {
                    if (characterPicker.character == Character.Custom && !RDUtils.IsNullOrEmpty(characterPicker.customCharacter))
                    {
                        var pathToCustom = Path.Combine(LevelValidation.CustomCharactersPath, characterPicker.customCharacter);

                        if (RDDirectory.Exists(pathToCustom))
                        {
                            var pathToJSON = Path.Combine(pathToCustom, characterPicker.customCharacter + ".json");
                            if (File.Exists(pathToJSON))
                            {
                                RDEditorUtils.InitializeCustomCharacterFromPath(pathToJSON, true, true, true);
                            }
                        }
                    }
                    action.Invoke();
                };
            }
            else
            {
                browse.gameObject.SetActive(false);
            }

            characterPicker.availableCharacters = controlAttribute.availableCharacters;
            characterPicker.portraitPicker = controlAttribute.portraitPicker;
            characterPicker.returnsExpression = controlAttribute.returnsExpression;
            
            characterPicker.includesCustomChars = controlAttribute.includesCustomChars;
            // "New" is offered only when custom characters are also allowed.
            characterPicker.includesNew = controlAttribute.includesCustomChars && controlAttribute.includesNew;
            characterPicker.includesNone = controlAttribute.includesNone;
            characterPicker.emptyIsIgnore = controlAttribute.emptyIsIgnore;

            characterPicker.onEndEdit += (a, b, c) =>
            {
                action.Invoke(null, "sndButtonClick");
            };

            // Clicking the picker opens the expression list in expression mode and the character
            // popup otherwise. The cast gives both branches of the conditional a common delegate
            // type.
            characterPicker.GetComponent<Button>().onClick.AddListener(characterPicker.returnsExpression
                ? ShowExpressionList
                : (UnityEngine.Events.UnityAction)characterPicker.ShowCharacterPickerPopup);

            customInput.onEndEdit.AddListener(_ =>
            {
                action.Invoke(null, "sndButtonClick");
            });

            // Hands the custom-input container to the picker.
            characterPicker.textInput = inputContainer;
        }

        public override void Setup()
        {
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            // The custom input is hidden on every load. Save checks its visibility to decide where
            // the expression comes from.
            characterPicker.EnableCustomInput(false);
            
            if (characterPicker.returnsExpression)
            {
                // With no row data there is no character to resolve expressions for, so the
                // widgets keep their previous contents.
                if (rowData == null) return;
                
                var expression = GetEventValue(levelEvent).ToString();
                // A stored "what" is shown as "surprised"; other names pass through unchanged.
                expression = expression == "what" ? "surprised" : expression;
                customInput.text = expression;
                characterPicker.SetExpression(expression);
            }
            else
            {
                var character = (Character) GetEventValue(levelEvent);
                // Keeps the picker's current custom character name, since the event value holds
                // only the enum.
                characterPicker.SetCharacter(character, characterPicker.customCharacter);
            }
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            if (characterPicker.returnsExpression)
            {
                // If the custom input is visible, its text becomes the expression, with "Neutral"
                // as the second argument. Otherwise the field is synced to the picker's
                // expression.
                if (inputContainer.activeInHierarchy)
                {
                    characterPicker.SetCustomExpression(customInput.text, "Neutral");
                }
                else
                {
                    customInput.text = characterPicker.expression;
                }
            }

            // A boxed Character in character mode, a string in expression mode. It must match the
            // reflected property's type, or SetValue throws.
            object valueObject = characterPicker.returnsExpression ? characterPicker.expression : characterPicker.character;
            
            SetEventValue(levelEvent, valueObject);
        }

        public void SetRowData(LevelEvent_MakeRow rowData)
        {
            // Ignored in character mode, so rowData stays null there.
            if (!characterPicker.returnsExpression) return;
            
            this.rowData = rowData;
        }

        public void SetNoneOption(bool includeNoneOption)
        {
            this.includeNoneOption = includeNoneOption;
        }

        public void SetNewOption(bool includeNewOption)
        {
            this.includeNewOption = includeNewOption;
        }

        private void ShowExpressionList()
        {
            if (rowData == null) return;
            
            characterPicker.ShowExpressionsForCharacter(rowData.character, rowData.customCharacterName, includeNoneOption, includeNewOption);
        }

        public void EnableCustomInput(bool enable)
        {
            // Commits the current custom text before toggling, so typed text is applied before the
            // input is shown or hidden.
            characterPicker.SetCustomExpression(customInput.text, "Neutral");
            characterPicker.EnableCustomInput(enable);
        }
        
        public void OnFilePicker()
        {
            if (string.IsNullOrEmpty(editor.openedFilePath))
            {
                // the user only just made the level, so they should save first
                RDEditorUtils.AskUserToSaveLevel(RDString.Get("editor.dialog.saveBeforeImporting"));
                return;
            }

            scnEditor.PauseIfUnpaused();

            var extensions = new[]
            {
                new ExtensionFilter(RDString.Get("editor.dialog.jsonFileFormat"), GC.SupportedJSONFiles)
            };
            string[] pathResults = StandaloneFileBrowser.OpenFilePanel(
                RDString.Get("editor.dialog.selectCustomCharacter"),
                scnEditor.GetLastUsedFolder(),
                extensions,
                false
            );
            // A cancelled dialog yields null or an empty array. Both become a null path, which is
            // passed on unchanged.
            string pathToJSON = pathResults == null || pathResults.Length == 0 ? null : pathResults[0];

            if (RDEditorUtils.InitializeCustomCharacterFromPath(pathToJSON, false, false, true))
            {
                // The JSON file name without its extension becomes the custom character name. For
                // example, ".../Robot/Robot.json" gives "Robot".
                string pathToCharacter = Path.GetFileNameWithoutExtension(pathToJSON);
                characterPicker.SetCharacter(Character.Custom, pathToCharacter);
            }
        }
    }
}
