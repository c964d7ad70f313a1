/*
 * Edits a dialogue event in the level editor inspector: a text field that holds either the base
 * dialogue text or, for a localized event, the text of the language picked in a dropdown, plus
 * side, sound and portrait controls. Awake wires the controls so that edits reach SaveInternal,
 * and UpdateUIInternal loads the event back into them. Both methods use the same language index,
 * so the dropdown choice decides which text slot is shown and which is written. The portrait and
 * letter-movement pickers insert markup at the cached caret position and save at once. In dev
 * builds, F1 and F2 export every dialogue event of the level as ink knots to the clipboard.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor {
    public class InspectorPanel_ShowDialogue : InspectorPanel {
        public InputField dialogue;
        public Dropdown language;
        /// <summary>
        /// Language keys in the same order as the dropdown options: slot 0 is "Default" and the
        /// rest are language names that serve as keys of the event's localizedText.
        /// </summary>
        private string[] allLanguages;
        public ToggleGroup panelSide;
        public ToggleGroup portraitSide;
        private RDInk.PanelSide[] panelSides = new RDInk.PanelSide[] { RDInk.PanelSide.Bottom, RDInk.PanelSide.Top };
        private RDInk.PortraitSide[] potraitSides = new RDInk.PortraitSide[] { RDInk.PortraitSide.Left, RDInk.PortraitSide.Right };
        public ToggleGroup active;
        public ToggleGroup playTextSoundsToggle;

        public CharacterPicker portraitPicker;
        public LetterMovementPicker letterMovementPicker;
        /// <summary>
        /// These are the only letter effects the picker offers, and AddTextEffect turns each one
        /// into a lowercase tag around the selected text.
        /// </summary>
        public static readonly LetterMovementType[] availableLetterMovementTypes = new LetterMovementType[]
        {
            LetterMovementType.Shake,
            LetterMovementType.Wave,
            LetterMovementType.Rainbow
        };

        /// <summary>
        /// Caret and selection anchor are cached on every dialogue edit, and the pickers read these
        /// cached values rather than the live field when they insert text.
        /// </summary>
        int caretPosition;
        int selectionStart;

        /// <summary>
        /// Dropdown index captured in UpdateUIInternal and read by SaveInternal; 0 means the
        /// event's base text rather than a localized entry.
        /// </summary>
        int langSelected = 0;


        private void Awake() {
            base.Awake();

            // Edits on these controls only go through the panel's normal save, with no extra
            // action.
            AddOnEditListeners(null, panelSide, portraitSide, playTextSoundsToggle, portraitPicker, letterMovementPicker);

            // save caret and selection position so it doesn't loses it if clicking buttons exteral to the input field
            AddOnEditListeners(() => { 
                caretPosition = dialogue.caretPosition;
                selectionStart = dialogue.selectionAnchorPosition;
            }, dialogue);

            // Changing the language reloads the panel, so the field shows that language's text
            // before any further save.
            AddOnEditListeners(() => { UpdateUIInternal(currentLevelEvent); }, language);

            AddLocalizationToInputFields(dialogue);

            // "Default" goes first so that dropdown index 0 maps to the base text.
            List<string> allLanguages = new List<string>();
            allLanguages.Add("Default");
            foreach (SystemLanguage language in RDString.AvailableLanguages) {
                allLanguages.Add(language.ToString());
            }

            this.allLanguages = allLanguages.ToArray();

            language.AddOptions(allLanguages);

            portraitPicker.availableCharacters = RDEditorUtils.GetAvailableDialogueCharacters().ToArray();

            // Custom characters take a path that first checks and loads the character from disk,
            // while built-in characters are inserted directly.
            portraitPicker.onEndEdit += (character, expression, customCharName) => {
                if (character == Character.Custom) {
                    AddCustomPortrait(customCharName, expression);
                } else {
                    AddPortrait(character, expression);
                }
            };

            letterMovementPicker.availableLetterMovementTypes = availableLetterMovementTypes;

            letterMovementPicker.onEndEdit += (letterMovementType) => {
                // The anchor can lie after the caret when selecting backwards, so the pair is
                // ordered first; with no selection, start equals end and an empty tag pair is
                // inserted at the caret.
                int start = Math.Min(selectionStart, caretPosition);
                int end = Mathf.Max(selectionStart, caretPosition);

                AddTextEffect(start, end, letterMovementType);
            };
        }

        private void Update() {
            // Debug export shortcuts that work only in dev builds: F1 copies the export, and F2
            // copies it and also replaces each event's text with a reference to its exported knot.
            if (RDBase.isDev) {
                if (Input.GetKeyDown(KeyCode.F1)) {
                    DEBUG_FormatAllDialogToClipboard();
                } else if (Input.GetKeyDown(KeyCode.F2)) {
                    DEBUG_FormatAllDialogToClipboard(true);
                }
            }
        }

        /// <summary>
        /// Puts a speaker label such as "Name_expr: " at the start of the line holding the cached
        /// caret; a null or "neutral" expression gives just "Name: ".
        /// </summary>
        private void AddPortrait(Character character, string expression) {
            string characterText = character.ToString();
            if (expression != null && expression != "neutral") {
                characterText += "_" + expression;
            }
            characterText += ": ";

            string text = dialogue.text;
            char[] arrayText = text.ToCharArray();

            // Finds the start of the caret's line, which is the index after the last newline
            // before the caret. For "ab\ncd" with caret 4, the newline at index 2 gives 3, so the
            // label goes before "cd"; with no newline it goes at 0.
            int posJumpLine = 0;
            for (int i = 0; i < caretPosition; i++) {
                if (arrayText[i] == '\n') {
                    posJumpLine = i + 1;
                }
            }

            // isUpdatingUI stays true while the text is set and SaveInternal writes it to the
            // event, and it is cleared only after that.
            isUpdatingUI = true;

            dialogue.text = text.Insert(posJumpLine, characterText);

            SaveInternal(currentLevelEvent);

            isUpdatingUI = false;
        }

        /// <summary>
        /// Inserts a label only if a folder named after the character exists under the custom
        /// characters path and its charName.json initializes; otherwise the text is left unchanged.
        /// </summary>
        private void AddCustomPortrait(string charName, string expression) {
            string path = Path.Combine(LevelValidation.CustomCharactersPath, charName);
            if (RDDirectory.Exists(path)) {
                if (!RDEditorUtils.InitializeCustomCharacterFromPath(Path.Combine(path, charName+".json"), true, false, true)) {
                    return;
                }
            } else {
                return;
            }

            // Builds the label and finds the line start the same way as AddPortrait, using the
            // custom name as written.
            string characterText = charName;
            if (expression != null && expression != "neutral") {
                characterText += "_" + expression;
            }
            characterText += ": ";

            string text = dialogue.text;
            char[] arrayText = text.ToCharArray();

            int posJumpLine = 0;
            for (int i = 0; i < caretPosition; i++) {
                if (arrayText[i] == '\n') {
                    posJumpLine = i + 1;
                }
            }

            isUpdatingUI = true;

            dialogue.text = text.Insert(posJumpLine, characterText);

            SaveInternal(currentLevelEvent);

            isUpdatingUI = false;
        }

        private void AddTextEffect(int start, int end, LetterMovementType movementType) {
            string text = dialogue.text;

            string tagName = movementType.ToString().ToLower();

            isUpdatingUI = true;

            // The closing tag goes in first so the start index still points at the right place;
            // for "hello" with start 1, end 3 and Wave, the result is "h<wave>el</wave>lo".
            dialogue.text = text
                .Insert(end, $"</{tagName}>")
                .Insert(start, $"<{tagName}>")
                ;

            SaveInternal(currentLevelEvent);

            isUpdatingUI = false;
        }

        /// <summary>
        /// Zeroes the cached positions, so the next insertion targets the start of the text.
        /// </summary>
        public void ResetCaretPosition() {
            caretPosition = 0;
            selectionStart = 0;
        }

        public override void UpdateUIInternal(LevelEvent_Base levelEvent) {
            LevelEvent_ShowDialogue dialogEvent = levelEvent as LevelEvent_ShowDialogue;

            // The language index is read before the text is chosen, so a later SaveInternal writes
            // to the same slot that was loaded.
            langSelected = language.value;

            // The dropdown is shown only for localized events. For a non-default language, the
            // field shows that language's entry, or nothing if there is none, with the base text
            // as placeholder.
            language.gameObject.SetActive(dialogEvent.localized);
            if (dialogEvent.localized && langSelected != 0) {
                string currentLanguageKey = allLanguages[language.value];
                bool locexists = dialogEvent.localizedText.ContainsKey(currentLanguageKey);

                printe("currentLanguageKey: " + currentLanguageKey + " locexists: " + locexists.ToString());
                dialogue.text = locexists ? dialogEvent.localizedText[currentLanguageKey] : "";
                (dialogue.placeholder as Text).text = dialogEvent.text;
            } else {
                dialogue.text = dialogEvent.text;
            }

            // update textbox scale
            RDEditorUtils.UpdateUIText(dialogue.textComponent, dialogue.textComponent.text);


            // Toggle groups are set by enum names, or by "on" and "off" for the sound toggle.
            RDEditorUtils.SetValue(panelSide, dialogEvent.panelSide.ToString());
            RDEditorUtils.SetValue(portraitSide, dialogEvent.portraitSide.ToString());
            RDEditorUtils.SetValue(playTextSoundsToggle, dialogEvent.playTextSounds ? "on" : "off");
        }

        protected override void SaveInternal(LevelEvent_Base levelEvent) {
            LevelEvent_ShowDialogue dialogEvent = levelEvent as LevelEvent_ShowDialogue;

            // Writes the field into the localized entry of the language captured at load, and the
            // dictionary indexer adds that entry if it is missing. For index 0 or a non-localized
            // event, it writes the base text instead.
            if (dialogEvent.localized && langSelected != 0) {
                string currentLanguageKey = allLanguages[langSelected];
                dialogEvent.localizedText[currentLanguageKey] = dialogue.text;
            } else {
                dialogEvent.text = dialogue.text;
            }

            // Bottom and Left are passed as the fallback values for the side toggles.
            dialogEvent.panelSide = RDEditorUtils.GetEnumValueFromActiveToggle(panelSide, RDInk.PanelSide.Bottom);
            dialogEvent.portraitSide = RDEditorUtils.GetEnumValueFromActiveToggle(portraitSide, RDInk.PortraitSide.Left);
            dialogEvent.playTextSounds = RDEditorUtils.GetBoolValueFromActiveToggle(playTextSoundsToggle);
        }

        /// <summary>
        /// Exports active dialogue events in time order as ink knots named dia1, dia2 and so on,
        /// under a file name made of "dia" plus the name of the folder that holds the opened level
        /// file.
        /// </summary>
        private void DEBUG_FormatAllDialogToClipboard(bool andReplace = false) {
            // nougat
            string currentFolderName = Path.GetFileName(Path.GetDirectoryName(editor.openedFilePath));
            // diaNougat
            string fileName = "dia" + currentFolderName;

            // get all dialog events
            List<LevelEvent_ShowDialogue> allEvents = editor.eventControls
                .Select(x => x.levelEvent)
                .OfType<LevelEvent_ShowDialogue>()
                .ToList()
                ;

            // Sorting by bar1000timesbeat makes the knot numbers follow the events' order in time.
            allEvents.Sort(delegate (LevelEvent_ShowDialogue left, LevelEvent_ShowDialogue right) {
                return left.bar1000timesbeat.CompareTo(right.bar1000timesbeat);
            });

            StringWriter sw = new StringWriter();

            // A using on null is legal in C# and disposes nothing, so the scope exists only when
            // texts are replaced.
            using (andReplace ? new SaveStateScope() : null) {
                // index counts only active events, so skipped inactive events leave no gaps in the
                // knot numbers.
                int index = 1;
                foreach (LevelEvent_ShowDialogue dialogEvent in allEvents) {
                    if (!dialogEvent.active) {
                        continue;
                    }

                    string knotName = string.Format("dia{0}", index);
                    sw.WriteLine("*" + knotName + "*\n" + dialogEvent.text + "\n-> END");
                    sw.WriteLine();


                    if (andReplace) {
                        // The replacement uses the "[[ink:file,\nknot]]" form, which
                        // LevelEvent_ShowDialogue.RunInk splits on the comma into file and knot.
                        dialogEvent.text = "[[ink:" + fileName + ",\n" + knotName + "]]";
                    }
                    index++;
                }
            }

            // Trailing newlines from the last knot's blank line are trimmed before the text is
            // copied.
            GUIUtility.systemCopyBuffer = sw.ToString().TrimEnd('\n');
            sw.Dispose();

            // Redisplays the current event so the inspector shows any replaced text.
            Show(currentEventControl);

            editor.LevelEditorPlaySound("sndEditorEventCreateMultiple");
        }

        


    }
}
