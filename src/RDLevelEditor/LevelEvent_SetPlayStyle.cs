/*
 * Changes the conductor's play style on the event's bar and chooses which bar plays next. The bar
 * is either an offset from the current bar (relative) or an absolute bar number, which is never
 * below 1. Toggling Relative re-runs the NextBar setter so the stored number obeys the new rule.
 * The next-bar fields are disabled and hidden from the tooltip when the style is Loop.
 */
using System.Collections.Generic;
using UnityEngine;
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, order = -10)]
    public class LevelEvent_SetPlayStyle : LevelEvent_Base
    {
        /// <summary>
        /// Serialized through this property, so loading a level also goes through the clamp below.
        /// </summary>
        [JsonProperty("NextBar", "", null, "", false, true, nameof(EnableIfNotLoop))]
        public int NextBar
        {
            get => nextBar;
            set
            {
                // Relative offsets may be zero or negative, so they are stored as given.
                if (relative)
                {
                    nextBar = value;
                }
                else
                {
                    // Absolute bars are clamped to 1 or more, for example 0 or -3 becomes 1.
                    nextBar = Mathf.Max(1, value);
                }
                if (value != nextBar) inspectorPanel.UpdateUI(this); // Only update panel if the number changes to prevent the 1 going away from looking too broken
            }
        }
        [JsonProperty("PlayStyle", "", null, "", false, true, null)]
        [Dropdown(new string[] { "Normal", "Loop", "Prolong", "Immediately", "ExtraImmediately", "ProlongOneBar" }, true, null)]
        public PlayStyleChange playStyle { get; set; } = PlayStyleChange.Normal;
        [JsonProperty("Relative", "", null, "", false, true, nameof(EnableIfNotLoop))]
        [Checkbox]
        public bool Relative
        {
            get
            {
                return relative;
            }
            set
            {
                relative = value;
                // Re-assigning through the setter applies the clamp when switching to absolute,
                // for example a relative -2 becomes bar 1.
                NextBar = nextBar;
            }
        }
        private int nextBar = 1;
        /// <summary>
        /// Public field read directly by Run and the tooltip, bypassing the Relative property.
        /// </summary>
        public bool relative = true;
        /// <summary>
        /// Gates both NextBar and Relative in the inspector.
        /// </summary>
        public bool EnableIfNotLoop() {return !(playStyle == PlayStyleChange.Loop);}
        public override void Run()
        {
            RunOnBeat(delegate
            {
                if (relative)
                {
                    // The next bar is set first, and the play style is changed after it, inside
                    // the same beat callback.
                    game.currentLevel.SetNextBarRelative(nextBar);
                }
                else
                {
                    game.currentLevel.SetNextBar(nextBar);
                }
                conductor.SetPlayStyle(playStyle, false);
            });
        }

        public override string GetTooltipText()
        {
            List<string> list = new List<string>
            {
                RDString.GetEnumValue(playStyle)
            };
            // Loop gets no next-bar line, matching the disabled fields.
            if (playStyle != PlayStyleChange.Loop)
            {
                // Relative offsets always carry a sign: 3 gives "+3", -2 gives "-2" and 0 gives
                // "+0". Absolute bars print plainly.
                string value = relative ? nextBar.ToString("+#;-#;+0") : nextBar.ToString();
                string item = RDString.Get("editor.SetPlayStyle.nextBar") + " " + value;
                list.Add(item);
            }
            return string.Join('\n', list);
        }
    }
}
