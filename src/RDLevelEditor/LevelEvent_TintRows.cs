/*
 * Tints rows instead of sprites: border and tint colours, overall opacity and an optional row
 * effect are tweened on each affected row entity and on its player box. Row -1 targets every row,
 * optionally limited to the event's rooms. A single row also passes the change once to the row
 * linked through shadowOrHostID. Legacy borderOpacity and tintOpacity values are folded into the
 * colour alpha on decode when possible. Any value left over is multiplied into the colour alpha at
 * run time.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor
{
    public class InspectorPanel_TintRows : InspectorPanel
    {
    }

    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -1, false)]
    public class LevelEvent_TintRows : LevelEvent_Base, IDurationHaver
    {
        [JsonProperty("", "", null, "", false, true, "EnableBorderColorIf")] [ColorInfo(allowCustom: true)] public ColorOrPalette borderColor { get; set; } = Color.white;
        [JsonProperty] [ToggleGroup(true)] public BorderType border { get; set; }
        public bool EnableBorderColorIf() => border != BorderType.None;
        [JsonProperty("", "", null, "", false, true, "EnableBorderColorIf")] [Off] public bool? borderPulse { get; set; } = true;
        public bool EnableBorderPulseIf() => EnableBorderColorIf() && (borderPulse ?? false);
        [JsonProperty("", "", null, "", false, true, "EnableBorderPulseIf")] public float borderPulseMin { get; set; } = 0.1f;
        [JsonProperty("", "", null, "", false, true, "EnableBorderPulseIf")] public float borderPulseMax { get; set; } = 1f;
        [JsonProperty("", "", null, "", false, true, "EnableTintColorIf")] [ColorInfo(allowCustom: true)] public ColorOrPalette tintColor { get; set; } = Color.white;
        [JsonProperty] public bool tint { get; set; }
        public bool EnableTintColorIf() => tint;
        /// <summary>
        /// Multiplied into the border colour's alpha in Run, so 100 means no change.
        /// </summary>
        [JsonProperty("", "", null, "", false, true, "EnableBorderOpacityIf")] [InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14)] public int borderOpacity { get; set; } = 100;
        /// <summary>
        /// Shown only for a nondefault value, so once Decode folds the percentage into the colour
        /// and resets it to 100, the field disappears from the inspector.
        /// </summary>
        public bool EnableBorderOpacityIf() => EnableBorderColorIf() && borderOpacity != 100;
        [JsonProperty("", "", null, "", false, true, "EnableTintOpacityIf")] [InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14)] public int tintOpacity { get; set; } = 100;
        public bool EnableTintOpacityIf() => EnableTintColorIf() && tintOpacity != 100;
        [JsonProperty] [IntInfo(0, 100)] [SliderAlpha] public int opacity { get; set; } = 100;
        [JsonProperty] [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14)] [FloatInfo(0f, float.PositiveInfinity)] public float duration { get; set; }
        /// <summary>
        /// Electric also makes RunPrebar schedule a cue.
        /// </summary>
        [JsonProperty] [Dropdown(new string[] { "None", "Electric" })] public RowEffect effect { get; set; }
        [JsonProperty] public Ease ease { get; set; } = Ease.Linear;

        #region Encode/Decode
        /// <summary>
        /// A percentage from 0 to 100 moves into the colour alpha only when the colour is still
        /// fully opaque, e.g. 40 on an opaque colour gives alpha 0.4 and the field reset to 100. A
        /// value such as 150, or a colour that is already translucent, keeps the field, and Run
        /// applies it instead.
        /// </summary>
        public override void Decode(Dictionary<string, dynamic> dict)
        {
            base.Decode(dict);
            if (dict.ContainsKey("borderOpacity"))
            {
                int a = Convert.ToInt32(dict["borderOpacity"]);
                if (a >= 0 && a <= 100 && borderColor.ToColor().a == 1f)
                {
                    borderColor = borderColor.WithAlpha(a / 100f);
                    borderOpacity = 100;
                }
            }
            if (dict.ContainsKey("tintOpacity"))
            {
                int a = Convert.ToInt32(dict["tintOpacity"]);
                if (a >= 0 && a <= 100 && tintColor.ToColor().a == 1f)
                {
                    tintColor = tintColor.WithAlpha(a / 100f);
                    tintOpacity = 100;
                }
            }
            // Runs after base.Decode, so for settings versions below 54 this overrides any decoded
            // room with 4 before rooms usage is recomputed.
            if (RDLevelData.current.settings.version < 54)
            {
                room = 4;
            }
            UpdateRoomsUsage();
        }
        /// <summary>
        /// All rows (row -1) uses ManyRoomsAndOnTop and any single row uses NotUsed;
        /// SanitizeRoomsData then runs under the new setting.
        /// </summary>
        public void UpdateRoomsUsage()
        {
            RoomsUsage ru = row == -1
                ? RoomsUsage.ManyRoomsAndOnTop
                : RoomsUsage.NotUsed;
            roomsUsage = ru;
            SanitizeRoomsData();
        }
        #endregion
        public override void RunPrebar()
        {
            // Only the Electric effect has a cue, scheduled at beat - 1 in crotchets on the
            // ElectricCues mixer group.
            if (effect == RowEffect.Electric)
            {
                conductor.PlayBeatInCrotchets("sndInsomniacVirusCue", beat - 1f, 1f,
                    group: RDUtils.GetMixerGroup("ElectricCues"));
            }
        }
        public override void Run()
        {
            RunOnBeat(() =>
            {
                Color borderColor = this.borderColor.ToColor();
                Color tintColor = this.tintColor.ToColor();
                // Alphas multiply, e.g. a colour alpha of 0.8 with borderOpacity 50 gives 0.8 * 50
                // / 100 = 0.4; disabled parts become transparent.
                Color border = this.border != BorderType.None
                    ? borderColor.WithAlpha(borderColor.a * borderOpacity / 100f)
                    : Color.clear;
                Color tint = this.tint
                    ? tintColor.WithAlpha(tintColor.a * tintOpacity / 100f)
                    : Color.clear;
                if (row == -1)
                {
                    foreach (Row prop in game.rows)
                    {
                        // A room of -1 disables filtering; otherwise rows whose room is not in
                        // rooms are skipped.
                        if (room != -1 && Array.IndexOf(rooms, prop.room) == -1)
                        {
                            continue;
                        }
                        // isShadow is false because every row is already visited by this loop, so
                        // following shadow links would tint some rows twice.
                        TintRow(prop, border, tint, isShadow: false,
                            effect: effect, duration: duration);
                    }
                }
                else
                {
                    // isShadow true lets TintRow also tint the linked shadow or host row once.
                    TintRow(game.rows[row], border, tint, isShadow: true,
                        effect: effect, duration: duration);
                }
            });
        }
        /// <summary>
        /// The colours are parameters, but border, ease and opacity come from the event's own
        /// properties. The entity and its player box always receive the same border type, colours
        /// and opacity.
        /// </summary>
        private void TintRow(Row prop, Color borderColor, Color tintColor, 
            bool isShadow, RowEffect effect, float duration)
        {
            RowEntity ent = prop.ent;
            if (ent != null)
            {
                // Recomputed for each row from the event's beat, so every row shares the same time
                // value.
                float duration2 = conductor.DurationBeatsToTime(beat - 1f, duration);
                ent.SetEffect(effect);
                ent.SetBorderType(border == BorderType.Outline);
                ent.playerBox.SetBorderType(border == BorderType.Outline);
                ent.TweenColor(borderColor, tintColor, duration2, ease);
                ent.playerBox.TweenColor(borderColor, tintColor, duration2, ease);
                ent.TweenOpacity(opacity / 100f, duration2, ease);
                ent.playerBox.TweenOpacity(opacity / 100f, duration2, ease);

                if (border != BorderType.None)
                {
                    // While a timed tween runs, each update copies the entity's current border
                    // colour into the player box's lastGlowColor; a zero duration sets the final
                    // colour directly.
                    if (duration2 > 0f)
                    {
                        ent.borderColorTween.OnUpdate(() =>
                        {
                            ent.playerBox.lastGlowColor = ent.shaderData.borderColor;
                        });
                    }
                    else
                    {
                        ent.playerBox.lastGlowColor = borderColor;
                    }

                    // border pulse
                    if (borderPulse is bool pulse)
                    {
                        if (ent.borderGlowTracker)
                        {
                            ent.borderGlowTracker.Delete();
                        }
                        if (pulse)
                        {
                            // The setter writes both shader datas so the entity and its player box
                            // pulse together; the getter reads only the entity.
                            ent.borderGlowTracker = scrVolumeTracker.CreateAlphaTracker(
                                () => ent.shaderData.borderColor,
                                col =>
                                {
                                    ent.shaderData.borderColor = col;
                                    ent.playerBox.shaderData.borderColor = col;
                                },
                                borderPulseMin, borderPulseMax, borderColor.a
                            );
                        }
                    }
                }
                else
                {
                    // With no border, the player box's glow record is cleared and any pulse
                    // tracker is removed.
                    ent.playerBox.lastGlowColor = Color.clear;
                    if (ent.borderGlowTracker)
                    {
                        ent.borderGlowTracker.Delete();
                    }
                }
            }

            // shadowOrHostID -1 means there is no linked row; the recursive call passes isShadow
            // false, so it stops after one hop.
            if (isShadow && prop.shadowOrHostID != -1)
            {
                TintRow(game.rows[prop.shadowOrHostID], borderColor, tintColor, 
                    isShadow: false, effect: effect, duration: duration);
            }
        }

        /// <summary>
        /// Empty with no rows data; row -1 or any other out-of-range index shows the all-rows
        /// label; otherwise the row's own description.
        /// </summary>
        public override string GetTooltipText()
        {
            if (editor.rowsData == null || editor.rowsData.Count == 0)
            {
                return string.Empty;
            }
            if (row < 0 || row >= editor.rowsData.Count)
            {
                return RDString.Get("editor.TintRows.rows.allRows");
            }
            return editor.rowsData[row].GetRowString();
        }
    }
}
