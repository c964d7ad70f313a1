/*
 * Eases the game's visual speed to a target over a duration in beats. One static tween is shared
 * by every speed event, so a new event cancels the previous ramp. The start value is taken from
 * the current visual speed with the global time speed divided out. Each tween step pushes the
 * eased value back through game.SetVisualSpeed.
 */
using DG.Tweening;
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, order = -10)]
    public class LevelEvent_SetSpeed : LevelEvent_Base, IDurationHaver
    {
        /// <summary>
        /// Static, so it is shared across all speed events in the level.
        /// </summary>
        static Tween setSpeedTween;
        [JsonProperty("", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [FloatInfo(0f, float.PositiveInfinity)]
        public float duration { get; set; }
        [JsonProperty("", "", null, "", false, true, null)]
        public Ease ease { get; set; } = Ease.Linear;
        [JsonProperty("", "", null, "", false, true, null)]
        [FloatInfo(0f, float.PositiveInfinity)]
        public float speed { get; set; } = 1;

        public override void Run()
        {
            RunOnBeat(delegate
            {
                // Kills any ramp still running before starting a new one.
                setSpeedTween?.Kill();
                float durationTime = conductor.DurationBeatsToTime(beat - 1, duration);
                // GameSpeed as set by the level editor
                float gameSpeed = game.visualSpeed / RDTime.speed;
                setSpeedTween = DOTween.To(
                    () => gameSpeed,
                    ((value) => gameSpeed = value),
                    speed,
                    durationTime)
                    .SetEase(ease)
                    .SetUpdate(true)
                    .OnUpdate(() => game.SetVisualSpeed(gameSpeed))
                    .OnComplete(() => game.SetVisualSpeed(gameSpeed)) // Apply updated speed in case the editor speed was also updated during tween
                    .Done();
            });
        }

        public override string GetTooltipText()
        {
            // Shows only the target speed; duration and ease are not listed.
            return speed.ToString();
        }
    }
}
