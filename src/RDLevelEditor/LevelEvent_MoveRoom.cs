/*
 * Moves a room on the beat. Run schedules a callback that converts the event's percentages into
 * world units and tweens the room's pivot transform and render quad with DOTween, over the
 * duration converted to seconds. Each part (position, scale, angle, pivot) is optional, and a null
 * value skips it. Position and scale are applied per axis, only where the axis is flagged as used.
 * Before a part starts its new tween, the room's earlier tween for that part is killed. The room
 * also records each target with its used flag, and is marked as custom-transformed and moved by a
 * level event.
 */
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// Moves, scales and turns room y's quad on screen, in percent of the screen, and shifts its pivot in percent of the room.
	/// </summary>
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
	public class LevelEvent_MoveRoom : LevelEvent_Base, IDurationHaver
	{
		/// <summary>
		/// The defaults put the room at the screen's center at 100% scale with no turn, pivoting on
		/// its own center.
		/// </summary>
		[JsonProperty("")]
		public Float2? roomPosition { get; set; } = new Float2(50f, 50f);

		[JsonProperty("")]
		public Float2? scale { get; set; } = new Float2(100f, 100f);

		[JsonProperty("")]
		public float? angle { get; set; } = 0f;

		[JsonProperty("")]
		public Float2? pivot { get; set; } = new Float2(50f, 50f);

		/// <summary>
		/// Given in beats; Run converts it to seconds.
		/// </summary>
		[JsonProperty(""), InputField("beats")]
		public float duration { get; set; } = 1f;

		[JsonProperty("")]
		public Ease ease { get; set; } = Ease.Linear;

		public override string CustomControlName() => "Room";

		public override void Run()
		{
			RunOnBeat(() =>
			{
				// The conductor turns the duration in beats, counted from beat - 1, into seconds.
				float seconds = conductor.DurationBeatsToTime(beat - 1, duration);
				// The event's y is used as the room index.
				RDRoom room = game.rooms[y];
				Transform pivotTransform = room.renderQuadPivot;
				room.customTransform = true;
				room.roomMovedByLevelEvent = true;
				if (roomPosition is Float2 position)
				{
					// Percent maps to an offset from the center. For example, x = 75 gives 0.25 *
					// RDWidth, 50 gives 0, and 0 gives -0.5 * RDWidth. The target is stored for
					// both axes even when only one of them is tweened.
					room.moveRoomPosition = new Vector2((position.x / 100f - 0.5f) * vfx.RDWidth, (position.y / 100f - 0.5f) * vfx.RDHeight);
					// xUsed and yUsed let an event move one axis while leaving the other axis's
					// tween running.
					if (position.xUsed)
					{
						room.moveRoomPositionXUsed = true;
						// Killing the earlier tween first stops an unfinished move from fighting
						// this one over the same axis.
						room.positionTweenX?.Kill();
						room.positionTweenX = pivotTransform.DOLocalMoveX(room.moveRoomPosition.x, seconds).SetEase(ease);
					}
					if (position.yUsed)
					{
						room.moveRoomPositionYUsed = true;
						room.positionTweenY?.Kill();
						room.positionTweenY = pivotTransform.DOLocalMoveY(room.moveRoomPosition.y, seconds).SetEase(ease);
					}
				}
				if (scale is Float2 size)
				{
					// A value of 100 maps to a scale of 1.
					room.moveRoomScale = new Vector2(size.x / 100f, size.y / 100f);
					if (size.xUsed)
					{
						room.moveRoomScaleXUsed = true;
						room.scaleTweenX?.Kill();
						// On each frame of the scale tween, the room re-checks whether it should
						// render at its new size.
						room.scaleTweenX = pivotTransform.DOScaleX(room.moveRoomScale.x, seconds).SetEase(ease).OnUpdate(() => room.EnableRenderingDependingOnRoomSize());
					}
					if (size.yUsed)
					{
						room.moveRoomScaleYUsed = true;
						room.scaleTweenY?.Kill();
						room.scaleTweenY = pivotTransform.DOScaleY(room.moveRoomScale.y, seconds).SetEase(ease).OnUpdate(() => room.EnableRenderingDependingOnRoomSize());
					}
				}
				if (angle is float degrees)
				{
					room.moveRoomAngleUsed = true;
					room.moveRoomAngle = degrees;
					// Rotation goes through the room's own Rotate method instead of a tween built
					// here.
					room.Rotate(degrees, seconds, ease);
				}
				if (pivot is Float2 point)
				{
					room.moveRoomPivotUsed = true;
					// The signs are the reverse of position's. For example, pivot x = 100 gives
					// (0.5 - 1) * RDWidth = -0.5 * RDWidth, which moves the render quad the
					// opposite way to the pivot point.
					room.moveRoomPivot = new Vector3((0.5f - point.x / 100f) * vfx.RDWidth, (0.5f - point.y / 100f) * vfx.RDHeight, 0f);
					room.pivotTweenX?.Kill();
					// Both pivot axes move in one tween of the render quad within the pivot
					// transform, and that tween is stored in pivotTweenX.
					room.pivotTweenX = room.renderQuad.transform.DOLocalMove(room.moveRoomPivot, seconds).SetEase(ease);
				}
			});
		}
	}
}
