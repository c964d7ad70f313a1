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
        [JsonPropertyAttribute("position", "", null, "", false, true, null)]
        [ExpPositionPicker(true, false, false, null)]
        public FloatExpression2? spritePosition { get; set; } = new FloatExpression2?(new FloatExpression2(50f, 50f));

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [Off]
        public FloatExpression2? scale { get; set; } = new FloatExpression2?(new FloatExpression2(1f, 1f));

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("°", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [Off]
        public FloatExpression? angle { get; set; } = new FloatExpression?(new FloatExpression(0f));

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [Off]
        public Float2? pivot { get; set; } = new Float2?(new Float2(50f, 50f));

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public float duration { get; set; } = 1f;

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        public Ease ease { get; set; } = Ease.Linear;

        public LevelEvent_MakeSprite makeSprite;

        public override void Decode(Dictionary<string, object> dict)
        {
            base.Decode(dict);
            Float2? @float;
            if ((@float = pivot) == null)
            {
                return;
            }
            Float2 value = @float.GetValueOrDefault();
            // With no linked MakeSprite the character can't be checked, so the stored pivot is
            // kept as it is.
            if (makeSprite == null)
            {
                return;
            }
            // Levels saved before version 65 stored Beans pivots on another scale, so each used
            // axis is squeezed toward the 50 centre. For example, x = 100 becomes (100 - 50) *
            // 0.84210527 + 50 ≈ 92.1.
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
                // Written back only when the conversion ran, so newer levels and other characters
                // keep their stored pivot.
                pivot = value;
            }
        }

        public override void Run()
        {
            RunOnBeat(delegate()
            {
                // A missing sprite id is only logged, so a level that names a deleted sprite still
                // plays.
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
                // Turns the beat span into seconds, starting from this event's beat. Every tween
                // below uses the same length so all properties finish together.
                float num = conductor.DurationBeatsToTime(beat - 1f, duration, false);
                FloatExpression2? floatExpression = spritePosition;
                FloatExpression2 @float;
                float? num2;
                if (floatExpression != null)
                {
                    @float = floatExpression.GetValueOrDefault();
                    ValueTuple<float?, float?> valueTuple = @float.Unbox(level);
                    num2 = valueTuple.Item1;
                    if (num2 != null)
                    {
                        float valueOrDefault = num2.GetValueOrDefault();
                        Tween tween = entity.positionTweenX;
                        // The old tween is killed before the new one is stored. Otherwise two
                        // tweens would drive the same axis and fight.
                        tween?.Kill(false);
                        // Position is a percent of the screen, so 50 puts the sprite at half of
                        // RDWidth in local units.
                        entity.positionTweenX = ((Component)entity).transform.DOLocalMoveX(vfx.RDWidth * valueOrDefault / 100f, num, false)
                            .SetEase(ease).Done();
                    }
                    num2 = valueTuple.Item2;
                    if (num2 != null)
                    {
                        float valueOrDefault2 = num2.GetValueOrDefault();
                        Tween tween2 = entity.positionTweenY;
                        tween2?.Kill(false);
                        entity.positionTweenY = ((Component)entity).transform.DOLocalMoveY(vfx.RDHeight * valueOrDefault2 / 100f, num, false)
                            .SetEase(ease).Done();
                    }
                }
                floatExpression = scale;
                FloatExpression2 float2;
                if (floatExpression != null)
                {
                    float2 = floatExpression.GetValueOrDefault();
                    ValueTuple<float?, float?> valueTuple2 = float2.Unbox(level);
                    Transform transform = ((Component)entity).transform;
                    num2 = valueTuple2.Item1;
                    if (num2 != null)
                    {
                        float valueOrDefault3 = num2.GetValueOrDefault();
                        Tween tween3 = entity.scaleTweenX;
                        tween3?.Kill(false);
                        entity.scaleTweenX = transform.DOScaleX(valueOrDefault3, num)
                            .SetEase(ease).Done();
                    }
                    num2 = valueTuple2.Item2;
                    if (num2 != null)
                    {
                        float valueOrDefault4 = num2.GetValueOrDefault();
                        Tween tween4 = entity.scaleTweenY;
                        tween4?.Kill(false);
                        entity.scaleTweenY = transform.DOScaleY(valueOrDefault4, num)
                            .SetEase(ease).Done();
                    }
                }
                FloatExpression? angleExpression = angle;
                if (angleExpression != null)
                {
                    FloatExpression angleValue = angleExpression.GetValueOrDefault();
                    num2 = angleValue.Unbox(level);
                    if (num2 != null)
                    {
                        float valueOrDefault5 = num2.GetValueOrDefault();
                        entity.Rotate(valueOrDefault5, num, ease);
                    }
                }
                Float2? pivotValue = pivot;
                Float2 float3;
                if (pivotValue != null)
                {
                    float3 = pivotValue.GetValueOrDefault();
                    if (float3.xUsed)
                    {
                        // The pivot is stored as a percent but used as a 0..1 fraction, so 50
                        // becomes 0.5.
                        float end = float3.x / 100f;
                        CustomAnimation customAnimation = entity.customAnimation;
                        Tween tween5 = entity.pivotTweenX;
                        tween5?.Kill(false);
                        entity.pivotTweenX = DOTween.To(() => customAnimation.pivotX, delegate(float s)
                            {
                                customAnimation.pivotX = s;
                            }, end, num).OnUpdate(delegate()
                            {
                                // Changing the pivot fields does not redraw anything by itself, so
                                // the mesh is rebuilt on every tween step.
                                entity.customAnimation.UpdateMesh();
                            })
                            .SetEase(ease).Done();
                    }
                    if (float3.yUsed)
                    {
                        float end2 = float3.y / 100f;
                        CustomAnimation customAnimation = entity.customAnimation;
                        Tween tween6 = entity.pivotTweenY;
                        tween6?.Kill(false);
                        entity.pivotTweenY = DOTween.To(() => customAnimation.pivotY, delegate(float s)
                            {
                                customAnimation.pivotY = s;
                            }, end2, num).OnUpdate(delegate()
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
            // One line per set property, joined by newlines. It is empty if nothing is set.
            List<string> list = new List<string>();
            FloatExpression2? floatExpression = spritePosition;
            if (floatExpression != null && (bool)floatExpression.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.spritePosition"), spritePosition));
            }
            floatExpression = scale;
            if (floatExpression != null && (bool)floatExpression.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.scale"), scale));
            }
            FloatExpression? floatExpression2 = angle;
            if (floatExpression2 != null && (bool)floatExpression2.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.angle"), angle));
            }
            Float2? @float = pivot;
            if (@float != null && (bool)@float.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.Move.pivot"), pivot));
            }
            return String.Join<string>('\n' ,(IEnumerable<string>)list);
        }
    }
}
