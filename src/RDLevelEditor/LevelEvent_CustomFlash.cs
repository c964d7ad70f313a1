/*
 * Three timed visual events share one pattern: Run schedules a closure with RunOnBeat, and the
 * closure converts the beat duration to seconds through the conductor before starting a DOTween
 * tween. Custom flash tweens room overlays, desktop colour tweens the simulated desktop background
 * image, and fade room tweens the opacity of one room's material. When decoding, custom flash also
 * recovers opacities from colour strings that are eight characters long.
 */
using DG.Tweening;
using RDTools;
using RXGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

namespace RDLevelEditor
{
[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
public class LevelEvent_CustomFlash : LevelEvent_Base, IDurationHaver
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty(""), ToggleGroup(true)]
    public bool background { get; set; }

    [JsonProperty(""), ColorInfo]
    public ColorOrPalette? startColor { get; set; } = Color.white.ToCP();

    /// <summary>
    /// Opacities are percents that Run divides by 100. A null opacity keeps the overlay's current
    /// alpha, and a null colour keeps the overlay's current colour.
    /// </summary>
    [JsonProperty(""), SliderAlpha]
    public int? startOpacity { get; set; } = 100;

    [JsonProperty(""), ColorInfo]
    public ColorOrPalette? endColor { get; set; } = Color.white.ToCP();

    [JsonProperty(""), SliderAlpha]
    public int? endOpacity { get; set; } = 0;

    [JsonProperty(""), InputField("beats")]
    public float duration { get; set; } = 2;

    [JsonProperty("")]
    public Ease ease { get; set; } = Ease.Linear;

    /// <summary>
    /// Only when no opacity key was saved and the colour string has eight characters does the
    /// decoded colour's alpha become the opacity, as a truncated percent: alpha 0.5 gives 50, and
    /// 0.999 gives 99.
    /// </summary>
    public override void Decode(Dictionary<string, object> dict)
    {
        base.Decode(dict);

        // Colors with 8 digits carry their opacity in the alpha channel.
        if (!dict.ContainsKey("startOpacity") && dict.ContainsKey("startColor") && ((string) dict["startColor"]).Length == 8)
        {
            if (startColor.HasValue && startColor.Value.alpha.HasValue)
            {
                startOpacity = (int) (startColor.Value.alpha.Value * 100);
            }
        }

        if (!dict.ContainsKey("endOpacity") && dict.ContainsKey("endColor") && ((string) dict["endColor"]).Length == 8)
        {
            if (endColor.HasValue && endColor.Value.alpha.HasValue)
            {
                endOpacity = (int) (endColor.Value.alpha.Value * 100);
            }
        }
    }

    public override void Run()
    {
        RunOnBeat(() =>
        {
            // A background flash with room -1 is skipped entirely, while other flashes still loop
            // over rooms.
            if (room == -1 && background) return;

            foreach (var thisRoom in rooms)
            {
                scrQuad overlay = background ? vfx.GetRoomBackgroundOverlay(thisRoom) : vfx.GetRoomOverlay(thisRoom);
                // Brightness eases from the user's flash intensity setting times 0.01 up to 1 as
                // the flash gets longer, and reaches 1 at 3 seconds. For example, setting 40 with
                // a 1.5 s flash gives t = 0.5, InSine gives about 0.29, and brightness is 0.4 +
                // 0.6 × 0.29 ≈ 0.58.
                float flashIntensity = Persistence.GetFlashIntensity() * 0.01f;
                float seconds = conductor.DurationBeatsToTime(beat - 1, duration);
                float brightness = DOVirtual.EasedValue(flashIntensity, 1f, RDUtils.Clamp01(seconds / 3f), Ease.InSine);
                float currentAlpha = overlay.sprite.color.a;
                // Alpha is forced to 1 so that only the opacity chosen below decides transparency.
                ColorOrPalette start = startColor.GetValueOrDefault(overlay.sprite.color.ToCP()).WithAlpha(1f);
                ColorOrPalette end = endColor.GetValueOrDefault(overlay.sprite.color.ToCP()).WithAlpha(1f);

                Color startValue = RDUtils.WithBrightness(start.ToColor().WithAlpha(startOpacity.HasValue ? startOpacity.Value / 100f : currentAlpha), brightness, true);
                Color endValue = RDUtils.WithBrightness(end.ToColor().WithAlpha(endOpacity.HasValue ? endOpacity.Value / 100f : currentAlpha), brightness, true);
                overlay.TweenColorFromTo(startValue, endValue, seconds, ease).Done();
            }
        });
    }
}

public class InspectorPanel_DesktopColor : InspectorPanel
{
}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
public class LevelEvent_DesktopColor : LevelEvent_Base, IDurationHaver
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty("", "", "editor.CustomFlash.startColor", "", false), ColorInfo, Off]
    public ColorOrPalette? startColor { get; set; } = Color.white.ToCP();

    [JsonProperty("", "", "editor.CustomFlash.endColor"), ColorInfo]
    public ColorOrPalette? endColor { get; set; } = new Color(0.514f, 0.306f, 0.592f, 1f).ToCP(); // #834E97. Purple.

    [JsonProperty(""), InputField("beats")]
    public float duration { get; set; } = 2;

    [JsonProperty("")]
    public Ease ease { get; set; } = Ease.Linear;

    public override void Run()
    {
        RunOnBeat(() =>
        {
            // Without a simulated desktop the event does nothing, and null colours stand for the
            // image's current colour.
            Image background = game.simulateWD?.background;
            if (background == null) return;
            Color start = startColor != null ? startColor.Value.ToColor() : background.color;
            Color end = endColor != null ? endColor.Value.ToColor() : background.color;

            // Completing any running tween first stops its end value from overwriting the new
            // start colour. If the start and end colours are equal, no tween is needed.
            background.DOKill(true);
            background.color = start;

            if (start == end) return;
            background.DOColor(end, conductor.DurationBeatsToTime(beat - 1, duration)).SetEase(ease).Done();
        });
    }
}

public class InspectorPanel_FadeRoom : InspectorPanel
{
}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
public class LevelEvent_FadeRoom : LevelEvent_Base, IDurationHaver
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty("", "", null, "", false), SliderAlpha, IntInfo(0, 100)]
    public int opacity { get; set; } = 100;

    [JsonProperty(""), InputField("beats"), IntInfo(0, Int32.MaxValue)]
    public float duration { get; set; } = 0;

    [JsonProperty("")]
    public Ease ease { get; set; } = Ease.Linear;

    public override string CustomControlName()
    {
        return "Room";
    }

    public void Validate()
    {
        // Keeps opacity in the 0–100 range that Run divides by 100 for the shader's _Opacity.
        opacity = Mathf.Clamp(opacity, 0, 100);
    }

    public override void Run()
    {
        RunOnBeat(() =>
        {
            var seconds = conductor.DurationBeatsToTime(beat - 1, duration);

            // y selects the room. Its previous opacity tween is killed so that two fades never
            // drive _Opacity together, and the new tween is stored for the next fade to kill.
            RDRoom room = game.rooms[y];
            room.opacityTween?.Kill();
            room.opacityTween = room.quadMaterial.DOFloat(opacity / 100f, "_Opacity", seconds).SetEase(ease).Done();
        });
    }

    public override string GetTooltipText()
    {
        return opacity.ToString() + "%";
    }
}
}
