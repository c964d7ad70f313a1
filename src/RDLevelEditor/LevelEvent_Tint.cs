/*
 * Applies a one-off border, tint and opacity change to the custom sprite keyed by target in
 * level.sprites. It does this with DOTween tweens on the sprite renderer's material. When the beat
 * is reached, Run kills the tweens stored on the sprite and starts new ones, so a later event
 * replaces an earlier one still in progress. Encode and Decode add borderOpacity and tintOpacity
 * percentages for colour alphas outside 0 to 1.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10, false)]
    public class LevelEvent_Tint : LevelEvent_Base, IDurationHaver
    {
        /// <summary>
        /// The last JsonProperty argument names the predicate method declared next to the property
        /// (here EnableBorderColorIf).
        /// </summary>
        [JsonProperty("", "", null, "", false, true, "EnableBorderColorIf")] public ColorOrPalette borderColor { get; set; } = Color.white;
        [JsonProperty] [ToggleGroup(true)] public BorderType border { get; set; }
        public bool EnableBorderColorIf() => border != BorderType.None;
        /// <summary>
        /// Three states are read by Run: true rebuilds a pulse tracker, false only removes the
        /// existing one, and null leaves any running tracker untouched.
        /// </summary>
        [JsonProperty("", "", "editor.TintRows.borderPulse", "", false, true, "EnableBorderColorIf")] [Off] public bool? borderPulse { get; set; } = true;
        public bool EnableBorderPulseIf() => EnableBorderColorIf() && (borderPulse ?? false);
        [JsonProperty("", "", "editor.TintRows.borderPulseMin", "", false, true, "EnableBorderPulseIf")] public float borderPulseMin { get; set; } = 0.1f;
        [JsonProperty("", "", "editor.TintRows.borderPulseMax", "", false, true, "EnableBorderPulseIf")] public float borderPulseMax { get; set; } = 1f;
        [JsonProperty("", "", null, "", false, true, "EnableTintColorIf")] public ColorOrPalette tintColor { get; set; } = Color.white;
        [JsonProperty] public bool tint { get; set; }
        public bool EnableTintColorIf() => tint;
        /// <summary>
        /// Percentage from 0 to 100; Run divides it by 100 before tweening the material's opacity.
        /// </summary>
        [JsonProperty] [IntInfo(0, 100)] [SliderAlpha] public int opacity { get; set; } = 100;
        [JsonProperty] [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14)] [FloatInfo(0f, float.PositiveInfinity)] public float duration { get; set; }
        [JsonProperty] public Ease ease { get; set; } = Ease.Linear;

        #region Encode/Decode
        /// <summary>
        /// The extra key is written only when an alpha falls outside 0 to 1, scaled to a
        /// percentage, e.g. a border alpha of 1.5 adds borderOpacity 150.
        /// </summary>
        public override string Encode()
        {
            string encoded = base.Encode();
            if (borderColor.alpha is float a && (a < 0f || a > 1f))
            {
                encoded += ", " + RDEditorUtils.EncodeFloat("borderOpacity", borderColor.alpha.Value * 100f);
            }
            if (tintColor.alpha is float b && (b < 0f || b > 1f))
            {
                encoded += ", " + RDEditorUtils.EncodeFloat("tintOpacity", tintColor.alpha.Value * 100f);
            }
            return encoded;
        }
        /// <summary>
        /// base.Decode runs first so WithAlpha changes the colour just read; a stored 150 becomes
        /// alpha 1.5 through the integer conversion and the 0.01 factor.
        /// </summary>
        public override void Decode(Dictionary<string, dynamic> dict)
        {
            base.Decode(dict);
            if (dict.ContainsKey("borderOpacity"))
            {
                borderColor = borderColor.WithAlpha(Convert.ToInt32(dict["borderOpacity"]) * 0.01f);
            }
            if (dict.ContainsKey("tintOpacity"))
            {
                tintColor = tintColor.WithAlpha(Convert.ToInt32(dict["tintOpacity"]) * 0.01f);
            }
        }
        public void Validate()
        {
            // Brings out-of-range input back into the slider range, e.g. 140 becomes 100 and -5
            // becomes 0.
            opacity = Mathf.Clamp(opacity, 0, 100);
        }
        #endregion
        public override void Run()
        {
            RunOnBeat(() =>
            {
                // A target missing from level.sprites only logs and skips the event.
                if (!level.sprites.ContainsKey(target))
                {
                    Debug.Log("Tint R - didn't found matching id " + target);
                    return;
                }

                // Disabled border or tint tweens towards transparent instead of leaving the
                // previous colour in place.
                Color borderColor = border != BorderType.None ? this.borderColor.ToColor() : Color.clear;
                Color tintColor = tint ? this.tintColor.ToColor() : Color.clear;
                float opacity = this.opacity / 100f;
                CustomSprite customSprite = level.sprites[target];
                // The key can exist with a null sprite, which also skips all tweening.
                if (customSprite != null)
                {
                    // Converts the beat duration into the time DOTween takes, measured from beat -
                    // 1; all three tweens share this value.
                    float duration = conductor.DurationBeatsToTime(beat - 1, this.duration);
                    Material material = customSprite.renderer.material;

                    // border color
                    material.SetInt(RDShaderProperties.OutlineID, border == BorderType.Outline ? 1 : 0);
                    // Killing the previous tween first stops it from writing the same material
                    // colour alongside the new one.
                    customSprite.borderTween?.Kill();
                    customSprite.borderTween = material
                        .DOColor(borderColor, RDShaderProperties.GlowColorID, duration)
                        .SetEase(ease);

                    // border pulse
                    if (border != BorderType.None)
                    {
                        if (borderPulse is bool pulse)
                        {
                            // The Unity object truthiness check covers both a missing and a
                            // destroyed tracker.
                            if (customSprite.borderGlowTracker)
                            {
                                customSprite.borderGlowTracker.Delete();
                            }
                            if (pulse)
                            {
                                // The tracker gets a getter and setter for the material's glow
                                // colour, the pulse bounds and the target border alpha.
                                customSprite.borderGlowTracker = scrVolumeTracker.CreateAlphaTracker(
                                    () => material.GetColor(RDShaderProperties.GlowColorID),
                                    col => material.SetColor(RDShaderProperties.GlowColorID, col),
                                    borderPulseMin, borderPulseMax, borderColor.a
                                );
                            }
                        }
                    }
                    else if (customSprite.borderGlowTracker)
                    {
                        // Removing the border also stops any pulse, whatever borderPulse says.
                        customSprite.borderGlowTracker.Delete();
                    }

                    // tint color
                    customSprite.tintTween?.Kill();
                    customSprite.tintTween = material
                        .DOColor(tintColor, RDShaderProperties.OverlayColorID, duration)
                        .SetEase(ease);

                    // opacity
                    customSprite.opacityTween?.Kill();
                    // Opacity tweens on the same material, e.g. opacity 50 tweens towards 0.5.
                    customSprite.opacityTween = material
                        .DOFloat(opacity, RDShaderProperties.OpacityID, duration)
                        .SetEase(ease);
                }
            });
        }
    }
}
