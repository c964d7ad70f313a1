/*
 * Level event that shows a dialogue panel on its bar, using either its own text with speaker
 * labels and tags or an ink story named in a "[[ink:...]]" prefix. Prepare runs first as a
 * coroutine: it picks the localized text for the current language and loads the textures or custom
 * characters named in line labels. Run then hands ink references to RunInk and sends plain text
 * through the passive panel. Encode and Decode carry localized texts as extra fields, each named
 * "text" plus the language name, next to the base properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.OneRoomOrOnTop, true, true, true, false, -10, false)]
    public class LevelEvent_ShowDialogue : LevelEvent_Base
    {
        /// <summary>
        /// Prefix that marks text as an ink reference; inkEnd closes the parameter list, and
        /// anything after it is inline ink.
        /// </summary>
        private const string inkStart = "[[ink:";
        private const string inkEnd = "]]";

        [JsonProperty("", "", null, "", false, true, null)]
        public string text { get; set; }

        [JsonProperty("", "", null, "", false, true, null)]
        public float speed { get; set; } = 1f;

        /// <summary>
        /// Texts for each language, keyed by SystemLanguage names; Decode rebuilds this only for
        /// localized events, and Encode writes it only when localized.
        /// </summary>
        public Dictionary<string, string> localizedText { get; set; } = new Dictionary<string, string>();

        [JsonProperty("", "", null, "", false, true, "EnableLocalizedIf")]
        public bool localized { get; set; }

        [JsonProperty("", "", null, "", false, true, null)]
        public RDInk.PanelSide panelSide { get; set; }

        [JsonProperty("", "", null, "", false, true, null)]
        public RDInk.PortraitSide portraitSide { get; set; }

        [JsonProperty("", "", null, "", false, true, null)]
        public bool playTextSounds { get; set; } = true;

        public bool EnableLocalizedIf() {
            return localized;
        }

        /// <summary>
        /// Ink references skip all preparation and only set prepared.
        /// </summary>
        public override IEnumerator Prepare() {
            if (!text.StartsWith(inkStart)) {
                string currentLanguage = RDString.language.ToString();
                string newText = null;
                // A non-empty entry for the current language replaces text itself, so Run and the
                // tooltip then use the localized version.
                if (localized && localizedText.TryGetValue(currentLanguage, out newText) && !string.IsNullOrEmpty(newText)) {
                    text = newText;
                }

                // Scans the leading lines of the form "label: words"; the first line without a
                // colon ends the scan, so labels after it are not prepared.
                string[] names = text.Split('\n');

                for (int i = 0; i < names.Length; i++) {
                    int colonIndex = names[i].IndexOf(':');
                    if (colonIndex == -1) {
                        break;
                    }

                    string name = names[i].Substring(0, colonIndex).Trim();

                    // Labels with an image file extension are loaded as textures from the level's
                    // external path.
                    if (RDUtils.HasImageFileExtension(name)) {
                        // prepare textures
                        RDEditorUtils.LoadLevelTexture(LevelSource.ExternalPath, name);
                    } else {
                        // prepare custom character
                        string characterName = name;
                        // Removes an expression suffix: "Name_x" becomes "Name".
                        int onIndex = characterName.IndexOf('_');
                        if (onIndex != -1) {
                            characterName = characterName.Substring(0, onIndex);
                        }

                        Character placeholder;
                        // A name is loaded only if it is neither a built-in Character value nor
                        // already in the level's custom character data, and the coroutine waits on
                        // the load only when UpdateCustomCharacter returns true.
                        if (!Enum.TryParse(characterName, out placeholder) && !level.customCharacterData.ContainsKey(characterName) && LevelEvent_MakeRow.UpdateCustomCharacter(characterName, false, false, false))
                        {
                            yield return LevelEvent_MakeRow.PrepareCustomCharacter(characterName);
                        }
                    }
                }

            }

            prepared = true;
            yield return null;
        }

        public override void Init() {
            base.Init();
            // New events start with the localized sample text.
            text = RDString.Get("editor.ShowDialogue.sampleText");
        }

        public override void OnCreate() {
            base.OnCreate();
            room = 4;
        }

        /// <summary>
        /// Adds one field per non-empty localized entry, named "text" plus the language; empty
        /// entries are dropped, so they come back as absent on decode.
        /// </summary>
        public override string Encode() {
            string data = base.Encode();
            if (localized) {
                foreach (string key in localizedText.Keys) {
                    string textInLan = localizedText[key];
                    if (!string.IsNullOrEmpty(textInLan)) {
                        data += ", " + RDEditorUtils.EncodeUnicodeString("text" + key, textInLan);
                    }
                }
            }
            return data;
        }

        public override void Decode(Dictionary<string, object> dict) {
            // Checked on the raw dictionary: levels saved without the rooms key get room 4.
            bool oldLevel = !dict.ContainsKey(roomsKey);
            base.Decode(dict);

            if (oldLevel) {
                room = 4;
            }

            // Tries every SystemLanguage name, so only keys that match an enum name survive a
            // load; the dictionary is replaced, not merged.
            if (localized) {
                var values = Enum.GetValues(typeof(SystemLanguage));
                localizedText = new Dictionary<string, string>();
                foreach (var value in values) {
                    string key = value.ToString();
                    string k = "text" + key;
                    if (dict.ContainsKey(k)) {
                        string textInLan = dict[k] as string;
                        localizedText.Add(key, textInLan);
                    }
                }
            }

            // Levels older than format 44 play no text sounds, whatever value was stored.
            if (RDLevelData.current.settings.version < 44) {
                playTextSounds = false;
            }
        }

        public override void Run() {
            // Ink references are handled on the beat by RunInk, and the rest of Run is skipped.
            if (text.StartsWith(inkStart)) {
                RunOnBeat(RunInk);
                return;
            }

            // Text wrapped as "[[key]]" is a localization key. Curly-bracket variables are
            // evaluated first, and the raw text is kept if that fails. Then two characters are
            // stripped from each end and the key is looked up; the result overwrites text.
            if (text.StartsWith("[[") && text.EndsWith(inkEnd)) {
                string textCur = text;
                try {
                    textCur = game.currentLevel.EvaluateCurlyBracketsInString(text);
                } catch (Exception ex) {
                    RDTools.RDClassDll.printem("Using curly brackets but is not a variable: " + ex.Message);
                }
                text = RDString.Get(textCur.Substring(2, textCur.Length - 4));
            } 

            // Plain text uses the passive panel. The speech source is enabled, or stopped and
            // disabled, before the beat so that it matches playTextSounds.
            ink.SetType(RDInkType.Passive);
            if (playTextSounds) {
                ink.speechSource.enabled = true;
            } else {
                ink.speechSource.Stop();
                ink.speechSource.enabled = false;
            }

            RunOnBeat(() => {
                ink.RunFromText(text, panelSide, portraitSide, false);
                ink.SetPortraitSide(portraitSide);
                // Both level flags can apply; when both are set, the Immediately freeze is issued
                // second.
                if (game.currentLevel.activeDialogues) {
                    ink.Freeze(PlayStyleChange.Prolong, PlayStyleChange.OnNextBar);
                }
                if (game.currentLevel.activeDialoguesImmediately) {
                    ink.Freeze(PlayStyleChange.Prolong, PlayStyleChange.Immediately);
                }
                ink.SetPanelRoom(room);
            });
        }

        /// <summary>
        /// Parses "[[ink:params]]rest". For "[[ink:diaX,\ndia1]]" the parameters are "diaX,\ndia1",
        /// which split on the comma into file "diaX" and, once trimmed, knot "dia1". With no "]]",
        /// everything after the prefix is the parameter list.
        /// </summary>
        private void RunInk() {
            RDInk spawnedInk = scrGameManager.instance.ink;
            int inkEndIndex = text.IndexOf(inkEnd);
            int indexOnTextEnd = inkEndIndex == -1 ? -1 : inkEndIndex + inkEnd.Length;
            string firstLine = indexOnTextEnd == -1 ? text : text.Substring(0, indexOnTextEnd - inkEnd.Length);
            string parameters = firstLine.Substring(inkStart.Length, firstLine.Length - inkStart.Length);

            // rd enj compat
            string parametersModified = parameters;
            // Curly-bracket variables in the parameters are evaluated; on failure, the error is
            // logged and the raw parameters are kept.
            try {
                parametersModified = game.currentLevel.EvaluateCurlyBracketsInString(parameters);
            } catch (Exception ex) {
                RDTools.RDClassDll.printem("Using curly brackets but is not a variable: " + ex.Message);
            }

            parameters = parametersModified;
        
            List<string> parameterSplit = parameters.Split(',').ToList();
            string jsonPath = null;
            string knotName = null;

            // Panel room and side are set on the shared ink before it runs.
            spawnedInk.SetPanelRoom(room);

            if (parameterSplit[0].Trim() == "this" ) {
                // dialog is all inside this level
                jsonPath = null;
                knotName = null;
            } else if (parameterSplit.Count >= 2) {
                // dialog is from another file, json path is parameter idx 0, knot name is parameter idx 1
                jsonPath = parameterSplit[0].Trim();
                knotName = parameterSplit[1];
            } else {
                // default dialog folder, probably for vanilla compatibility
                jsonPath = "diaCutscenes";
                knotName = parameters;
            }

            if (knotName != null) {
                knotName = knotName.Trim();
            }

            spawnedInk.SetPanelSide(panelSide);
            if (playTextSounds) {
                spawnedInk.speechSource.enabled = true;
            } else {
                spawnedInk.speechSource.Stop();
                spawnedInk.speechSource.enabled = false;
            }

            if (knotName != null && jsonPath != null) {
                spawnedInk.Run(jsonPath, knotName);
            } else {
                // run inline ink
                string s = indexOnTextEnd == -1 ? "" : text.Substring(indexOnTextEnd);
                spawnedInk.RunInlineInk(s);
            }

            // This check uses the raw count, before the null insertion below.
            if (parameterSplit.Count == 2 && spawnedInk.type == RDInkType.Active) {
                // for active dialogs, only allow specifying freeze type
                return;
            }

            // default to this type
            PlayStyleChange freezeType = spawnedInk.type == RDInkType.Active ? PlayStyleChange.Prolong : PlayStyleChange.OnNextBar;
            PlayStyleChange unFreezeType = spawnedInk.type == RDInkType.Active ? PlayStyleChange.OnNextBar : PlayStyleChange.Prolong;

            // trigger dummy for next control
            if (jsonPath == null) {
                // Inserting null at index 1 puts "this" forms into the same positions as file
                // forms: source, knot, then the optional types.
                parameterSplit.Insert(1, null);
            }

            // With four entries, entry 2 sets the unfreeze type and entry 3 the freeze type; with
            // three entries, entry 2 sets only the freeze type. For example,
            // "[[ink:diaX,dia1,Prolong,Immediate]]" gives unfreeze Prolong and freeze Immediately.
            if (parameterSplit.Count == 4) {
                // active argument freeze type argument unfreeze type
                if (parameterSplit[3] == "Immediate") parameterSplit[3] = "Immediately"; // when encoding level written in python it removes 'ely'
                unFreezeType = RDUtils.ParseEnum(parameterSplit[2].Trim(), spawnedInk.type == RDInkType.Active ? PlayStyleChange.OnNextBar : PlayStyleChange.Prolong);
                freezeType = RDUtils.ParseEnum(parameterSplit[3].Trim(), PlayStyleChange.OnNextBar);
            } else if (parameterSplit.Count == 3) {
                // freeze type and unfreeze type
                if (parameterSplit[2] == "Immediate") parameterSplit[2] = "Immediately"; // when encoding level written in python it removes 'ely'
                freezeType = RDUtils.ParseEnum(parameterSplit[2].Trim(), PlayStyleChange.OnNextBar);
            }


            // The unfreeze type goes first. For a non-Active ink with no extra parameters this is
            // Freeze(Prolong, OnNextBar), the same call Run makes when activeDialogues is set.
            spawnedInk.Freeze(unFreezeType, freezeType);
        }

        public override string GetTooltipText() {
            // The tooltip shows the current text, which Prepare or Run may already have replaced.
            return text;
        }
    }
}
