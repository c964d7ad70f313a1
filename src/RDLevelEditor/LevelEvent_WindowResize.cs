/*
 * Resizes and re-pivots one window from game.windowChoreographer's dancers, tweened over the
 * event's duration. Run reads the nullable scale and pivot, and only the parts that are set act. A
 * scale can also drive camera zoom from the larger or smaller axis. UpdatePreset follows whenever
 * either value is present.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor
{
    public class InspectorPanel_WindowResize : InspectorPanel
    {
    }

    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
    public class LevelEvent_WindowResize : LevelEvent_Base, IDurationHaver
    {
        /// <summary>
        /// The y value selects a dancer only on the Windows tab; otherwise dancer 0 is used.
        /// </summary>
        public int window => tab == Tab.Windows ? y : 0;
        [JsonProperty] [Vector2Info(0f, 0f, 2f, 2f)] public FloatExpression2? scale { get; set; } = new(1f, 1f);
        [JsonProperty("", "", null, "", false, true, "EnableIfScale")] [ToggleGroup(false, null, null, null, true, null, 14)] public ZoomMode zoomMode { get; set; }
        /// <summary>
        /// The zoom mode matters only while a scale is set.
        /// </summary>
        public bool EnableIfScale() => scale.HasValue;
        [JsonProperty] [ToggleGroup(false, null, null, null, true, null, 14)] public PivotMode pivotMode { get; set; }
        [JsonProperty("", "", null, "", false, true, "EnablePivotIf")] [Off] public Float2? pivot { get; set; } = new(50f, 50f);
        public bool EnablePivotIf() => pivotMode == PivotMode.Default;
        [JsonProperty("", "", null, "", false, true, "EnableAnchorTypeIf")] [Dropdown(new string[] { "LeftEdge", "RightEdge", "BottomEdge", "TopEdge" })] public PivotAnchorType anchorType { get; set; } = PivotAnchorType.LeftEdge;
        public bool EnableAnchorTypeIf() => pivotMode == PivotMode.AnchorEdge;
        [JsonProperty] [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14)] public float duration { get; set; } = 1f;
        [JsonProperty] public Ease ease { get; set; } = Ease.Linear;

        /// <summary>
        /// Data that has a scale but no zoomMode key gets ZoomMode.None instead of whatever the
        /// property would otherwise hold.
        /// </summary>
        public override void Decode(Dictionary<string, dynamic> dict)
        {
            base.Decode(dict);
            if (!dict.ContainsKey("zoomMode") && dict.ContainsKey("scale"))
            {
                zoomMode = ZoomMode.None;
            }
        }
        public override void Run()
        {
            // Without a window choreographer nothing is scheduled.
            if (game.windowChoreographer == null)
            {
                return;
            }
            RunOnBeat(() =>
            {
                WindowDancer x = game.windowChoreographer.dancers[window];
                float duration = conductor.DurationBeatsToTime(beat - 1f, this.duration);
                if (this.scale is FloatExpression2 scale)
                {
                    // The expression is evaluated against the level, and each axis is then capped
                    // at 2 with no lower clamp, e.g. 3.0 becomes 2.0 while 0.5 stays.
                    Float2 scale2 = scale.UnboxToFloat2(level);
                    // The edge anchor is passed only in AnchorEdge mode; other modes send None.
                    PivotAnchorType anchorType = pivotMode == PivotMode.AnchorEdge ? this.anchorType : PivotAnchorType.None;
                    scale2.x = Mathf.Min(scale2.x, 2f);
                    scale2.y = Mathf.Min(scale2.y, 2f);
                    x.SetScale(scale2, duration, ease, anchorType);

                    if (zoomMode != ZoomMode.None)
                    {
                        // An axis the expression leaves unused falls back to the dancer's current
                        // windowScale. For example, scale x 1.5 with y unused and a current y of
                        // 0.8 gives zoom 150 under Max and 80 under Min.
                        float referenceX = scale2.xUsed ? scale2.x : x.windowScale.x;
                        float referenceY = scale2.yUsed ? scale2.y : x.windowScale.y;
                        float referenceZoom = zoomMode == ZoomMode.Max
                            ? Mathf.Max(referenceX, referenceY)
                            : Mathf.Min(referenceX, referenceY);
                        x.SetCamZoom(referenceZoom * 100f, duration, ease);
                    }
                }
                if (pivotMode == PivotMode.Default && this.pivot is Float2 pivot)
                {
                    // Pivot is stored in percent, e.g. (50, 50) becomes (0.5, 0.5), measured
                    // center to center.
                    x.SetPivot(pivot / 100f, ReferenceType.Center, ReferenceType.Center, duration, ease);
                }
                // The check only tests whether scale or pivot is set, so a pivot value triggers
                // UpdatePreset even when the pivot mode is not Default.
                if (this.scale is not null || this.pivot is not null)
                {
                    x.UpdatePreset();
                }
            });
        }
        /// <summary>
        /// Scale (with zoom mode) and pivot each add a line; the result is empty if neither
        /// applies.
        /// </summary>
        public override string GetTooltipText()
        {
            List<string> list = new();
            // The scale line appears only when the expression converts to true.
            if (scale is FloatExpression2 expression && (bool)expression)
            {
                list.Add($"{RDString.Get("editor.WindowResize.scale")} {scale}");
                if (zoomMode != ZoomMode.None)
                {
                    list.Add(RDString.GetEnumValue(zoomMode));
                }
            }
            if (pivot is not null)
            {
                list.Add($"{RDString.Get("editor.WindowResize.pivot")} {pivot}");
            }
            return string.Join('\n', list);
        }
    }
}
