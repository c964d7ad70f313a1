/*
 * Moves, rotates and zooms room cameras on a beat. Run first validates the values, then takes one
 * of two paths for each of the event's rooms. The first path tweens the camera's own transform and
 * is used for room -1, or for real movement with no window. The second tweens float properties on
 * a shader material, taken either from the room's render quad or from a window. Both paths store
 * their tweens in the same fields on RDCamera, and each kills the previous tween for a property
 * before starting a new one. Decode adapts older levels by moving them to room 4 or marking them
 * for legacy movement.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
    public class LevelEvent_MoveCamera : LevelEvent_Base, IDurationHaver
    {
        /// <summary>
        /// Set by Decode for levels before version 53; when true, a transform move first kills
        /// every tween on the camera transform, not only the per-axis ones.
        /// </summary>
        public bool legacyOnTopMovement;

        /// <summary>
        /// Target position in percent of the screen, where the default of 50,50 is the centre.
        /// Validate keeps each axis within -100..200 unless realMovement is on.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [PositionPicker(true, true, null, false, null)]
        [Float2InfoAttribute(-100f, -100f, 200f, 200f)]
        public Float2? cameraPosition 
        {
            get; 
            set; 
        } = new Float2(50f, 50f);

        /// <summary>
        /// Zoom in percent, clamped to 1..9999; 100 leaves the view unchanged.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [IntInfo(1, 9999)]
        [Off]
        public int? zoom 
        {
            get; 
            set; 
        } = new int?(100);

        /// <summary>
        /// Angle in degrees, clamped to ±9999; the material path converts it to radians.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("°", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        [FloatInfo(-9999f, 9999f)]
        [Off]
        public float? angle 
        {
            get; 
            set; 
        } = new float?(0f);

        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public float duration 
        {
            get; 
            set; 
        } = 1f;

        /// <summary>
        /// Has no initializer, so a new event starts at the enum's zero value.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, null)]
        public Ease ease 
        {
            get; 
            set; 
        }

        /// <summary>
        /// Stored as "real". In Run it chooses the transform path when no window is set, and it
        /// lifts the position clamp in Validate.
        /// </summary>
        [JsonPropertyAttribute("real", "", null, "", false, true, "EnableRealMovementIf")]
        [DontShow]
        public bool realMovement 
        {
            get; 
            set; 
        }

        /// <summary>
        /// Always false; it only carries a localized description for the editor.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, "EnableRealMovementIf")]
        [Description("editor.MoveCamera.realDescription", 14, 16, TextAnchor.MiddleCenter)]
        public bool realDescription => false;

        /// <summary>
        /// Index into the window choreographer's dancers; -1 means no window, so the room's render
        /// quad or the transform is used instead.
        /// </summary>
        [JsonPropertyAttribute("", "", null, "", false, true, "EnableRealMovementIf")]
        public int window 
        {
            get; 
            set; 
        } = -1;

        /// <summary>
        /// Named as the condition in the attributes of realMovement, realDescription and window; it
        /// returns realMovement itself.
        /// </summary>
        public bool EnableRealMovementIf()
        {
            return realMovement;
        }

        /// <summary>
        /// Clamps the values in place, and is called at the start of every Run.
        /// </summary>
        public void Validate()
        {
            if (zoom.HasValue)
            {
                zoom = new int?(RDUtils.Clamp(zoom.GetValueOrDefault(), 1, 9999));
            }
            if (cameraPosition != null)
            {
                Float2 position = cameraPosition.GetValueOrDefault();
                if (!realMovement)
                {
                    position.x = Mathf.Clamp(position.x, -100f, 200f);
                    position.y = Mathf.Clamp(position.y, -100f, 200f);
                    cameraPosition = new Float2?(position);
                }
            }
            if (angle != null)
            {
                angle = new float?(Mathf.Clamp(angle.GetValueOrDefault(), -9999f, 9999f));
            }
        }

        public override void Decode(Dictionary<string, object> dict)
        {
            base.Decode(dict);
            // Levels older than version 25 are moved to room 4.
            if (RDLevelData.current.settings.version < 25)
            {
                room = 4;
            }
            legacyOnTopMovement = RDLevelData.current.settings.version < 53;
        }

        public override void Run()
        {
            RunOnBeat(delegate()
            {
                Validate();
                int[] rooms = base.rooms;
                for (int i = 0; i < rooms.Length; i++)
                {
                    RDCamera camera = vfx.GetCamera(rooms[i]);
                    // Duration in seconds from the beat length; its inputs are the same for every
                    // room.
                    float t = conductor.DurationBeatsToTime(beat - 1f, duration, false);
                    // Transform path for room -1, or for real movement when no window is chosen;
                    // every other case goes to a material.
                    if (rooms[i] == -1 || (realMovement && window == -1))
                    {
                        if (cameraPosition != null)
                        {
                            Float2 position = cameraPosition.GetValueOrDefault();
                            // Percent becomes world units: 50 percent of RDWidth W is 0.5·W, and z
                            // keeps the camera's current depth.
                            Vector3 worldPosition = new Vector3(vfx.RDWidth * position.x / 100f, vfx.RDHeight * position.y / 100f, camera.transform.localPosition.z);
                            if (legacyOnTopMovement)
                            {
                                // Legacy levels drop every tween on the transform first, so
                                // anything still running on it stops before the new move.
                                camera.transform.DOKill(false);
                            }
                            if (position.xUsed)
                            {
                                // Only the per-axis tween is replaced, so a later event overrides
                                // just the axes it sets.
                                camera.quad_MoveXTween?.Kill(false);
                                camera.quad_MoveXTween = camera.transform.DOLocalMoveX(worldPosition.x, t, false)
                                    .SetEase(ease).Done();
                            }
                            if (position.yUsed)
                            {
                                camera.quad_MoveYTween?.Kill(false);
                                camera.quad_MoveYTween = camera.transform.DOLocalMoveY(worldPosition.y, t, false)
                                    .SetEase(ease).Done();
                            }
                        }
                        float? angleValue = angle;
                        if (angleValue != null)
                        {
                            float angleDegrees = angleValue.GetValueOrDefault();
                            camera.Rotate(angleDegrees, t, ease);
                        }
                        int? zoomValue = zoom;
                        if (zoomValue != null)
                        {
                            int zoomPercent = zoomValue.GetValueOrDefault();
                            // Zoom percent becomes a factor, so 150 gives 1.5.
                            float zoomScale = (float)zoomPercent / 100f;
                            camera.Zoom(zoomScale, t, ease);
                        }
                    }
                    else
                    {
                        // A chosen window's material takes priority; with window -1, the room's
                        // render quad is used.
                        Material material = (window == -1) ? vfx.rooms[rooms[i]].renderQuad.GetComponent<Renderer>().material : game.windowChoreographer.dancers[window].window.material;
                        if (cameraPosition != null)
                        {
                            Float2 position = cameraPosition.GetValueOrDefault();
                            if (position.xUsed)
                            {
                                camera.quad_MoveXTween?.Kill(false);
                                // The shader offset is centred on zero: 50 percent gives 0, 100
                                // gives 0.5 and -100 gives -1.5.
                                float endValue = position.x / 100f - 0.5f;
                                camera.quad_MoveXTween = material.DOFloat(endValue, "_PosX", t)
                                    .SetEase(ease).Done();
                            }
                            if (position.yUsed)
                            {
                                camera.quad_MoveYTween?.Kill(false);
                                float endValue = position.y / 100f - 0.5f;
                                camera.quad_MoveYTween = material.DOFloat(endValue, "_PosY", t)
                                    .SetEase(ease).Done();
                            }
                        }
                        float? angleValue = angle;
                        if (angleValue != null)
                        {
                            float angleDegrees = angleValue.GetValueOrDefault();
                            camera.quad_AngleTween?.Kill(false);
                            // Degrees become radians, so 90 gives about 1.5708.
                            float endValue = angleDegrees * 3.1415927f / 180f;
                            camera.quad_AngleTween = material.DOFloat(endValue, "_Angle", t)
                                .SetEase(ease).Done();
                        }
                        int? zoomValue = zoom;
                        if (zoomValue != null)
                        {
                            int zoomPercent = zoomValue.GetValueOrDefault();
                            // The shader scale uses the same factor as the transform path, with
                            // 100 percent giving 1.
                            float endValue = (float)zoomPercent / 100f;
                            camera.quad_ZoomTween?.Kill(false);
                            camera.quad_ZoomTween = material.DOFloat(endValue, "_Scale", t)
                                .SetEase(ease).Done();
                        }
                    }
                }
            }, false, null, -1f, false, false, false);
        }

        public override string GetTooltipText()
        {
            List<string> list = new List<string>();
            // Real movement is listed first, ahead of any values.
            if (realMovement)
            {
                list.Add(RDString.Get("editor.MoveCamera.realMovement"));
            }
            // Position is listed only when its bool conversion is true, while zoom and angle are
            // listed whenever they are set.
            if (cameraPosition != null && (bool)cameraPosition.GetValueOrDefault())
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.MoveCamera.cameraPosition"), cameraPosition));
            }
            if (zoom != null)
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.MoveCamera.zoom"), zoom));
            }
            if (angle != null)
            {
                list.Add(string.Format("{0} {1}", RDString.Get("editor.MoveCamera.angle"), angle));
            }
            return string.Join<string>('\n', list);
        }
    }
}
