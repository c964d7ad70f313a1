/*
 * Level event that shows text on the LED status sign for a set time, with optional narration. Run
 * expands "[[key]]" segments and, when useBeats is set, converts the duration to time; on the beat
 * it then evaluates curly-bracket variables and updates the sign.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
    
    public class LevelEvent_ShowStatusSign : LevelEvent_Base, IDurationHaver {
        [JsonProperty("", "", null, "", false, true, null)]
        [InputField(null, UnityEngine.UI.InputField.LineType.MultiLineNewline, 200, 32, false, true)]
        public string text { get; set; } = "";

        [JsonProperty("", "", null, "", false, true, null)]
        [InputField("beats")]
        [FloatInfo(0, float.PositiveInfinity)]
        public float duration { get; set; } = 4f;

        [JsonProperty("", "", null, "", false, true, null)]
        [Checkbox]
        public bool useBeats { get; set; } = true;

        [JsonProperty("", "", null, "", false, true, "EnableNarrateIf")]
        [Checkbox]
        public bool narrate { get; set; } = true;

        /// <summary>
        /// narrate is offered only when narration is available.
        /// </summary>
        public bool EnableNarrateIf() {
            return Narration.IsAvailable;
        }

        public override void Decode(Dictionary<string, object> dict) {
            // Files from format 50 or earlier are decoded with narration off; the value goes into
            // the dictionary before base.Decode reads it.
            if (RDLevelData.current.settings.version <= 50) {
                dict["narrate"] = false;
            }

            base.Decode(dict);
        }

        public override void Run() {
            // Nothing is shown while the timeline is being scrubbed.
            if (conductor.isScrubbing) {
                return;
            }

            // The text splits on '|', and each segment wrapped as "[[key]]" becomes its localized
            // string. The segments are then joined again without separators, so "[[k]]| end" gives
            // the string for k followed by " end".
            string[] textSplit = text.Split('|');
            for (int i = 0; i <= textSplit.Length - 1; i++) {
                string toTrad = textSplit[i];
                if (toTrad.StartsWith("[[") && toTrad.EndsWith("]]")) {
                    textSplit[i] = RDString.Get(toTrad.Substring(2, toTrad.Length - 4));
                }
            }
            string textToShow = string.Concat(textSplit);
            if (useBeats) {
                // Converts beats to time and stores the result back into duration, so the sign
                // receives a time value.
                duration = conductor.DurationBeatsToTime(beat - 1f, duration);
            }


            RunOnBeat(delegate {
                LEDSign sign = game.statusText;
                string evaluatedText = game.currentLevel.EvaluateCurlyBracketsInString(textToShow);

                float durationToShow = duration;

                // Narration also runs when the player forces narration for custom levels and this
                // level was loaded from an external path.
                bool narrateOverrideIfCustomLevelWithForceNarrate = narrate || (Persistence.GetForceNarrateCustomLevels() && scnGame.levelToLoadSource == LevelSource.ExternalPath);

                sign.SetStatusText(evaluatedText, null, durationToShow, narrateOverrideIfCustomLevelWithForceNarrate);
            });
        }

        public override string GetTooltipText() {
            return text;
        }
    }
}
