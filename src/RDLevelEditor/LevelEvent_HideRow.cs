/*
 * Defines the timeline event that shows a game row, hides it, or shows only its row or only its
 * character, using a chosen transition. Decode upgrades old level data before the base decoder
 * reads it. Run schedules the change on the event's beat and repositions rows and strips only when
 * the row's visibility actually flips. GetTooltipText lists the row, the mode and the transition
 * on separate lines.
 */
using RDTools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

namespace RDLevelEditor
{
    [LevelEventInfo(typeof(LevelEvent_HideRow), LevelEventCategory.Game, -1073741824, false, RoomsUsage.NotUsed, LevelEventExecutionTime.OnBar, 0, false, true, true, true, false)]
    public class LevelEvent_HideRow : LevelEvent_Base
    {
        [JsonProperty("show")]
        [PropertyHelp("editor.visibility")]
        public RowVisibilityMode show { get; set; } = RowVisibilityMode.Hidden;

        [JsonProperty("transition")]
        [PropertyHide()]
        [PropertyToggleGroup(false)]
        public TransitionType transitionType { get; set; } = TransitionType.Smooth;

        public override void Decode(Dictionary<string, object> dict)
        {
            // Levels older than version 17 stored show as a bool, so it is rewritten to the enum
            // name (true to Visible, false to Hidden) before base.Decode parses it.
            if (RDLevelData.current.settings.version < 17)
            {
                //convert bool to hide row mode
                dict["show"] = RDEditorUtils.DecodeBool(dict["show"]) ? RowVisibilityMode.Visible.ToString() : RowVisibilityMode.Hidden.ToString();
            }

            base.Decode(dict);
        }

        public override void Run()
        {
            RunOnBeat(() =>
            {
                // If the row is out of range or the row list is empty, both values are logged and
                // the event is skipped.
                if(this.row >= level.rows.Length || RDLevelData.current.rows.Count == 0)
                {
                    RDTools.RDClassDll.printem($"{row} >= {level.rows.Length}, {RDLevelData.current.rows.Count} == 0");
                    return;
                }

                // A negative row is clamped to 0, and the clamped value is written back to the
                // event itself.
                this.row = Mathf.Clamp(this.row, 0, RDLevelData.current.rows.Count - 1);
                RowEntity rowEntity = level.rows[this.row].ent;

                // This is captured before the change, so the reposition step below runs only on a
                // real flip between hidden and visible.
                bool wasVisible = rowEntity.appearance != RowVisibilityMode.Hidden;

                bool performEffects = this.transitionType != TransitionType.Instant;
                
                if (this.show == RowVisibilityMode.Visible)
                {
                    // Visible maps Smooth to InstantWithEffects, Full to FullAnimation and Instant
                    // to InstantNoEffects.
                    ShowAnimationType showAnim = ShowAnimationType.InstantWithEffects;

                    if (this.transitionType == TransitionType.Full)
                    {
                        showAnim = ShowAnimationType.FullAnimation;
                    }
                    else if (this.transitionType == TransitionType.Instant)
                    {
                        showAnim = ShowAnimationType.InstantNoEffects;
                    }

                    rowEntity.Show(showAnim, false, true);
                }
                else if(this.show == RowVisibilityMode.OnlyRow)
                {
                    // OnlyRow uses the full animation for any transition other than Instant.
                    rowEntity.Show(performEffects ? ShowAnimationType.FullAnimation : ShowAnimationType.InstantNoEffects, false, false);
                }
                else if (this.show == RowVisibilityMode.OnlyCharacter)
                {
                    // The whole row is hidden first, and then the character is set visible again.
                    rowEntity.Hide(true, performEffects);
                    rowEntity.character.visible = true;
                }
                else
                {
                    rowEntity.Hide(false, performEffects);
                }

                bool isVisible = rowEntity.appearance != RowVisibilityMode.Hidden;

                //reposition rows and strips
                if (wasVisible != isVisible)
                {
                    game.RepositionRowsAndStrips(false);

                    // When a row becomes visible and reflections jump, its reflection is flagged
                    // to update its origin Y.
                    if (isVisible && scnGame.instance.currentLevel.rowReflectionsJumping && rowEntity.row.reflection != null)
                    {
                        rowEntity.row.reflection.updateOriginY = true;
                    }
                }
            });
        }

        public override string GetTooltipText()
        {
            // If there are no rows or the index is out of range, the tooltip is empty instead of
            // throwing.
            if (editor.rowsData == null || editor.rowsData.Count == 0 || row >= editor.rowsData.Count)
            {
                return string.Empty;
            }

            string rowString = editor.rowsData[row].GetRowString();
            string visibility = RDString.GetEnumValue(show);
            string transition = RDString.GetEnumValue(transitionType);

            List<string> tooltip = new List<string>()
            {
                rowString,
                visibility,
                transition
            };
            return string.Join('\n', tooltip);
        }
    }
}
