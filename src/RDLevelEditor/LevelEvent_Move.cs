/*
 * Animates a custom sprite on a beat: when the event runs, it looks up the sprite whose id is the
 * event's target and tweens its position, scale, rotation and pivot over the event's duration with
 * one shared ease. Each property is nullable and each axis is optional, so only the parts that are
 * set get a tween and the rest stay as they are. Position is stored as a percentage of the screen
 * size and pivot as a percentage of the sprite, and both are converted when the event runs. Decode
 * rescales pivots for one character in levels saved before version 65, and GetTooltipText lists
 * the set properties.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10, false)]
    public class LevelEvent_Move : LevelEvent_Base, IDurationHaver
    {
        /// <summary>
        /// Target position in percent of the screen width and height, with a default of 50,50. Each
        /// axis is an expression resolved against the level when the event runs, and an axis that
        /// resolves to null is not moved.
        /// </summary>
        [JsonPropertyAttribute("position", "", null, "", false, true, null)]
        [ExpPositionPicker(true, false, false, null)]
        public FloatExpression2? spritePosition { get; set; } = new FloatExpression2?(new FloatExpression2(50f, 50f));

        /// <summary>
        /// Target local scale per axis as plain multipliers; the default of 1,1 keeps the sprite's
        /// natural size.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [Off]
        public FloatExpression2? scale { get; set; } = new FloatExpression2?(new FloatExpression2(1f, 1f));

        /// <summary>
        /// Target rotation in degrees, handed to CustomSprite.Rotate unchanged.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("°", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [Off]
        public FloatExpression? angle { get; set; } = new FloatExpression?(new FloatExpression(0f));

        /// <summary>
        /// Pivot in percent of the sprite, where 50,50 is the centre; xUsed and yUsed pick which
        /// axes are tweened.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [Off]
        public Float2? pivot { get; set; } = new Float2?(new Float2(50f, 50f));

        /// <summary>
        /// Length of every tween in beats, converted to seconds by the conductor in Run.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public float duration { get; set; } = 1f;

        /// <summary>
        /// Ease shared by all tweens this event starts.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        public Ease ease { get; set; } = Ease.Linear;

        /// <summary>
        /// Sprite-creation event read by Decode; when it is null, no pivot conversion is done.
        /// </summary>
        public LevelEvent_MakeSprite makeSprite;

        public override void Decode(Dictionary<string, object> dict)
        {
            base.Decode(dict);
            // There is nothing to convert when the pivot is unset.
            if (pivot == null)
            {
                return;
            }
            Float2 value = pivot.GetValueOrDefault();
            if (makeSprite == null)
            {
                return;
            }
            // For Beans in levels older than version 65, each used pivot axis keeps its offset
            // from the centre scaled by a fixed factor. For example, x 100 gives
            // (100-50)*0.84210527+50 ≈ 92.1, while 50 stays 50.
            if (RDLevelData.current.settings.version < 65 && makeSprite.character == Character.Beans)
            {
                if (value.xUsed)
                {
                    value.x = (value.x - 50f) * 0.84210527f + 50f;
                }
                if (value.yUsed)
                {
                    value.y = (value.y - 50f) * 0.8378378f + 50f;
                }
                // Float2 is a value copied out of the nullable, so the changed value has to be
                // written back.
                pivot = value;
            }
        }

        public override void Run()
        {
            RunOnBeat(delegate()
            {
                // A missing id is logged and the event does nothing; an entry that is present but
                // null is skipped without a log.
                if (!level.sprites.ContainsKey(target))
                {
                    Debug.Log("Move R - didn't found matching id " + target);
                    return;
                }
                CustomSprite entity = level.sprites[target];
                if (entity == null)
                {
                    return;
                }
                // Duration in seconds, computed once and shared by every tween below, so all parts
                // start and end together.
                float durationSeconds = conductor.DurationBeatsToTime(beat - 1f, duration, false);
                FloatExpression2? floatExpression = spritePosition;
                FloatExpression2 positionExpression;
                float? unboxedValue;
                if (floatExpression != null)
                {
                    positionExpression = floatExpression.GetValueOrDefault();
                    // Unbox evaluates both axis expressions; a null item means that axis is left
                    // where it is.
                    ValueTuple<float?, float?> unboxedPosition = positionExpression.Unbox(level);
                    unboxedValue = unboxedPosition.Item1;
                    if (unboxedValue != null)
                    {
                        float xPercent = unboxedValue.GetValueOrDefault();
                        // Killing the running tween on this axis first keeps an earlier Move from
                        // pulling against this one; the other axis and the other properties keep
                        // their own tweens.
                        entity.positionTweenX?.Kill(false);
                        // Percent becomes local units: x 25 with RDWidth W ends at 0.25·W.
                        entity.positionTweenX = entity.transform.DOLocalMoveX(vfx.RDWidth * xPercent / 100f, durationSeconds, false)
                            .SetEase(ease).Done();
                    }
                    unboxedValue = unboxedPosition.Item2;
                    if (unboxedValue != null)
                    {
                        float yPercent = unboxedValue.GetValueOrDefault();
                        entity.positionTweenY?.Kill(false);
                        entity.positionTweenY = entity.transform.DOLocalMoveY(vfx.RDHeight * yPercent / 100f, durationSeconds, false)
                            .SetEase(ease).Done();
                    }
                }
                floatExpression = scale;
                FloatExpression2 scaleExpression;
                if (floatExpression != null)
                {
                    scaleExpression = floatExpression.GetValueOrDefault();
                    // Scale values are used directly, so 2 doubles the sprite on that axis.
                    ValueTuple<float?, float?> unboxedScale = scaleExpression.Unbox(level);
                    Transform transform = entity.transform;
                    unboxedValue = unboxedScale.Item1;
                    if (unboxedValue != null)
                    {
                        float scaleX = unboxedValue.GetValueOrDefault();
                        entity.scaleTweenX?.Kill(false);
                        entity.scaleTweenX = transform.DOScaleX(scaleX, durationSeconds)
                            .SetEase(ease).Done();
                    }
                    unboxedValue = unboxedScale.Item2;
                    if (unboxedValue != null)
                    {
                        float scaleY = unboxedValue.GetValueOrDefault();
                        entity.scaleTweenY?.Kill(false);
                        entity.scaleTweenY = transform.DOScaleY(scaleY, durationSeconds)
                            .SetEase(ease).Done();
                    }
                }
                FloatExpression? angleExpression = angle;
                if (angleExpression != null)
                {
                    FloatExpression angleValue = angleExpression.GetValueOrDefault();
                    unboxedValue = angleValue.Unbox(level);
                    if (unboxedValue != null)
                    {
                        float degrees = unboxedValue.GetValueOrDefault();
                        // Rotation is handed to CustomSprite.Rotate with the same time and ease;
                        // no tween field is kept here for it.
                        entity.Rotate(degrees, durationSeconds, ease);
                    }
                }
                Float2? pivotValue = pivot;
                Float2 pivotPercent;
                if (pivotValue != null)
                {
                    pivotPercent = pivotValue.GetValueOrDefault();
                    // Pivot tweens drive the CustomAnimation's pivot fields, not the transform; 75
                    // percent becomes 0.75.
                    if (pivotPercent.xUsed)
                    {
                        float endPivotX = pivotPercent.x / 100f;
                        CustomAnimation customAnimation = entity.customAnimation;
                        entity.pivotTweenX?.Kill(false);
                        entity.pivotTweenX = DOTween.To(() => customAnimation.pivotX, delegate(float s)
                            {
                                customAnimation.pivotX = s;
                            }, endPivotX, durationSeconds).OnUpdate(delegate()
                            {
                                // The mesh is rebuilt on every step, so the moving pivot shows
                                // while the tween plays.
                                entity.customAnimation.UpdateMesh();
                            })
                            .SetEase(ease).Done();
                    }
                    if (pivotPercent.yUsed)
                    {
                        float endPivotY = pivotPercent.y / 100f;
                        CustomAnimation customAnimation = entity.customAnimation;
                        entity.pivotTweenY?.Kill(false);
                        entity.pivotTweenY = DOTween.To(() => customAnimation.pivotY, delegate(float s)
                            {
                                customAnimation.pivotY = s;
                            }, endPivotY, durationSeconds).OnUpdate(delegate()
                            {
                                entity.customAnimation.UpdateMesh();
                            })
                            .SetEase(ease).Done();
                    }
                }
            }, false, null, -1f, false, false, false);
        }

        public override string GetTooltipText()
        {
            List<string> list = new List<string>();
            // Each value's bool conversion decides whether it is listed; a null property is never
            // listed.
            if (spritePosition != null && (bool)spritePosition.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.spritePosition"), spritePosition));
            }
            if (scale != null && (bool)scale.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.scale"), scale));
            }
            if (angle != null && (bool)angle.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.angle"), angle));
            }
            if (pivot != null && (bool)pivot.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.pivot"), pivot));
            }
            // Lines are joined with newlines, and with nothing listed the tooltip is an empty
            // string.
            return String.Join<string>('\n' ,list);
        }
    }
}
