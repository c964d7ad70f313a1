/*
 * Defines the level event that swaps the character shown on a row, either a built-in character or
 * a named custom one. The custom name takes precedence whenever it is non-empty, and Prepare loads
 * that custom character before playback. Run applies the change on the event's beat, with a smooth
 * or instant transition.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar)]
    public class LevelEvent_ChangeCharacter : LevelEvent_Base
    {
        [JsonProperty("character")]
        [PropertyInfo(LabelLocalization = "editor.MakeRow.character"),
         CharacterPicker(showUseless: true, showCustom: true, showCpuOnly: true)]
        public Character character { get; set; }

        [JsonProperty("transition")]
        [PropertyInfo(LabelLocalization = "editor.HideRow.transition"), ToggleGroup(values = new[] { "Smooth", "Instant" })]
        public TransitionType transition { get; set; } = TransitionType.Instant;

        /// <summary>
        /// Hidden from the normal property list and enabled only when Custom is chosen; the
        /// inspector panel keeps it in step with character.
        /// </summary>
        [JsonProperty("customCharacter")]
        [PropertyInfo(LabelLocalization = "editor.MakeRow.character", EnableIf = nameof(EnableCCIf))]
        [DontShow]
        public string customCharacter { get; set; } = "";

        public bool EnableCCIf()
        {
           return character == Character.Custom;
        }

        public override IEnumerator Prepare()
        {
            // Loads the custom character's resources ahead of the beat so the swap at Run time has
            // them available.
            if (!customCharacter.IsNullOrEmpty())
                LevelEvent_MakeRow.UpdateCustomCharacter(customCharacter, false);
            prepared = true;
            yield return null;
        }

        public override void Run()
        {
            RunOnBeat(() =>
            {
                // A non-empty custom name is used even if character is not Custom; Custom with no
                // name changes nothing.
                if (customCharacter.IsNullOrEmpty())
                {
                    if (character == Character.Custom) return;
                    // Smooth is requested for any transition other than Instant.
                    game.rows[row].ent.ChangeCharacter(character, !(transition == TransitionType.Instant));
                }
                else
                {
                    game.rows[row].ent.ChangeCharacterCustom(customCharacter, !(transition == TransitionType.Instant));
                }
            });
        }

        public override string GetTooltipText()
        {
            // A row index outside the editor's rows yields an empty tooltip instead of an index
            // error.
            if (row >= editor.rowsData.Count || row < 0) return string.Empty;
            string addition = editor.rowsData[row].GetRowString(false);
            // Shows the custom name for Custom characters, otherwise the localized enum name,
            // under the row's label.
            string thing = character == Character.Custom ? customCharacter : RDString.GetEnumValue(character);
            return $"{addition}\n{thing}";
        }
    }
}
