/*
 * Tweens a room's four perspective corners toward new positions over a duration in beats. Each
 * corner is applied only if its used flag is set. Each axis is applied only if that axis is marked
 * used. Positions are given in percent of the room and stored both as target corners and as tween
 * destinations. When anything moved, the room rebuilds its vertices and switches to a custom
 * transform.
 */
using System.Collections.Generic;
using DG.Tweening;
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, order = -10)]
    public class LevelEvent_SetRoomPerspective : LevelEvent_Base, IDurationHaver
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [SetRoomPerspective(-10000f, 10000f, null)]
        public Float2[] cornerPositions { get; set; } = new Float2[]
            {
                new Float2(0, 0),
                new Float2(100, 0),
                new Float2(0, 100),
                new Float2(100, 100)
            };
        /// <summary>Indicates whether the corresponding <see cref="cornerPositions"/> value was set in editor</summary>
        public bool[] cornerPositionsUsed = new[] { true, true, true, true };
        [JsonProperty("", "", null, "", false, true, null)]
        [InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public float duration { get; set; } = 1;
        [JsonProperty("", "", null, "", false, true, null)]
        public Ease ease { get; set; } = Ease.Linear;

        public override void Run()
        {
            RunOnBeat(delegate
            {
                // Computed once and shared by all corner tweens, so every corner moves over the
                // same span.
                float durationTime = conductor.DurationBeatsToTime(beat - 1, duration);
                RDRoom room = game.rooms[y];
                bool anyPropertyUsed = false;
                // Fixed at four corners; both cornerPositionsUsed and the room's vertex arrays are
                // indexed up to 3.
                for (int i = 0; i < 4; i++)
                {
                    if (cornerPositionsUsed[i])
                    {
                        Float2 pos = cornerPositions[i];
                        if (pos.xUsed)
                        {
                            // Stops any earlier X tween on this corner so two tweens do not write
                            // the same vertex.
                            room?.vertexTweensX[i].Kill();
                            // Percent becomes coordinates centered on the room: 0 gives -0.5, 50
                            // gives 0 and 100 gives 0.5.
                            float x = pos.x / 100 - 0.5f;
                            room.perspectiveRoomCornersUsed[i] = true;
                            // The target is stored right away, while currentVertexPositions
                            // reaches it only through the tween.
                            room.perspectiveRoomCorners[i].x = x;
                            // Copy of the loop index for the lambdas; capturing i itself would
                            // make every tween read its final value.
                            int targetIndex = i;
                            room.vertexTweensX[i] = DOTween.To(
                                () => room.currentVertexPositions[targetIndex].x,
                                (value) => room.currentVertexPositions[targetIndex].x = value,
                                x,
                                durationTime)
                                .SetEase(ease)
                                .Done();
                            // Marks that at least one axis was applied, so the room is updated
                            // after the loop.
                            anyPropertyUsed = true;
                        }
                        if (pos.yUsed)
                        {
                            room.vertexTweensY[i]?.Kill();
                            // Same percent-to-centered conversion as for X, for example 25 gives
                            // -0.25.
                            float y = pos.y / 100 - 0.5f;
                            room.perspectiveRoomCornersUsed[i] = true;
                            room.perspectiveRoomCorners[i].y = y;
                            int targetIndex = i;
                            room.vertexTweensY[i] = DOTween.To(
                                () => room.currentVertexPositions[targetIndex].y,
                                (value) => room.currentVertexPositions[targetIndex].y = value,
                                y,
                                durationTime)
                                .SetEase(ease)
                                .Done();
                            anyPropertyUsed = true;
                        }
                    }
                }
                // When no corner axis was used, the room is left untouched, including its
                // customTransform flag.
                if (anyPropertyUsed)
                {
                    room.UpdateVertices();
                    room.customTransform = true;
                }
            });
        }

        public override string CustomControlName()
        {
            return "Room";
        }

        public override string GetTooltipText()
        {
            List<string> tooltipLines = new();
            // Localization key suffixes picked by the corner index.
            string[] cornerNames = new string[] { "bottomLeft", "bottomRight", "bottomLeft", "bottomRight" };
            for (int i = 0; i < cornerPositions.Length; i++)
            {
                Float2 pos = cornerPositions[i];
                // A corner is listed only when its used flag is set and the Float2 itself converts
                // to true.
                if (cornerPositionsUsed[i] && pos)
                {
                    tooltipLines.Add($"{RDString.Get($"editor.SetRoomPerspective.{cornerNames[i]}")} {pos}");
                }
            }
            // Returns an empty string when no corner qualifies.
            return string.Join('\n', tooltipLines);
        }
    }
}
