/*
 * A level event that, on its beat, tweens the position, scale, rotation and pivot of a row, of its
 * character or of its heart. Run defers the work through RunOnBeat. For the whole row it first
 * syncs the entity's customPosition flag and repositions the room's rows, then calls
 * SetMovingTweens to build the tweens. Each tween is stored on the RowEntity in a field picked by
 * rowTarget through paired Kill/Set helpers, so a new event replaces the running tween for the
 * same target and axis instead of stacking on it. When accelerationDuration has a value, position
 * and scale use VelocityBasedEase instead of the named ease. The Enable...If methods feed the
 * enabledIf arguments of the JsonProperty attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(
		LevelEventExecutionTime.OnBar,
		0,
		RoomsUsage.NotUsed,
		true, true, true, false
	)]
	public class LevelEvent_MoveRow : LevelEvent_Base, IDurationHaver
	{
		/// <summary>
		/// Which part of the row to move
		/// </summary>
		[JsonProperty("target")]
		[ToggleGroup]
		public MoveRowTarget rowTarget { get; set; }

		/// <summary>
		/// Whether to override the customPosition flag
		/// </summary>
		[JsonProperty(enabledIf: nameof(EnableCustomPositionIf))]
		[ToggleGroup]
		public bool customPosition { get; set; } = true;

		/// <summary>
		/// Percent of the screen: SetMovingTweens scales X by vfx.RDWidth/100 and Y by
		/// vfx.RDHeight/100, and an axis that unboxes to null is not tweened.
		/// </summary>
		[ExpPositionPicker(true)]
		[JsonProperty(enabledIf: nameof(EnableIfCustomPosition))]
		public FloatExpression2? rowPosition { get; set; } = new FloatExpression2(50, 50);

		[Off]
		[JsonProperty(enabledIf: nameof(EnableIfCustomPosition))]
		public FloatExpression2? scale { get; set; } = new FloatExpression2(1, 1);

		[Off]
		[InputField("°")]
		[JsonProperty(enabledIf: nameof(EnableIfCustomPosition))]
		public FloatExpression? angle { get; set; } = new FloatExpression(0);

		/// <summary>
		/// Only applied when rowTarget is WholeRow; it is tweened onto ent.pivot with the named
		/// ease, never the velocity ease.
		/// </summary>
		[Off]
		[SliderPercent]
		[JsonProperty(enabledIf: nameof(EnablePivotIf))]
		public float? pivot { get; set; } = 0;

		/// <summary>
		/// Converted to seconds by the conductor, counting from beat - 1; it also decides whether a
		/// reflection is flagged for an instant move in Run.
		/// </summary>
		[InputField("beats")]
		[JsonProperty(enabledIf: nameof(EnableIfCustomPosition))]
		public float duration { get; set; } = 1;

		[JsonProperty(enabledIf: nameof(EnableEaseIf))]
		public Ease ease { get; set; } = Ease.Linear;

		/// <summary>
		/// A non-null value switches position and scale tweens to VelocityBasedEase.
		/// </summary>
		[Off]
		[InputField("beats")]
		[FloatInfo(0, float.PositiveInfinity)]
		[JsonProperty(enabledIf: nameof(EnableAccelerationIf))]
		public float? accelerationDuration { get; set; } = 0;

		/// <summary>
		/// Null falls back to accelerationDuration in SetMovingTweens.
		/// </summary>
		[Off]
		[InputField("beats")]
		[FloatInfo(0, float.PositiveInfinity)]
		[JsonProperty(enabledIf: nameof(EnableDecelerationIf))]
		public float? decelerationDuration { get; set; } = 0;

		#region Deprecated properties
		[Description("editor.MoveRow.offDescription", 28, 16, TextAnchor.MiddleCenter)]
		[JsonProperty(enabledIf: nameof(EnableOffDescriptionIf))]
		public bool offDescription => false;
		#endregion



		#region Property bindings
		/// <summary>
		/// customPosition only matters for the whole row; the character and heart always use the
		/// movement properties.
		/// </summary>
		public bool EnableCustomPositionIf() => rowTarget == MoveRowTarget.WholeRow;
		public bool EnablePivotIf() => EnableIfCustomPosition() && rowTarget == MoveRowTarget.WholeRow;
		/// <summary>
		/// Movement properties are active when the flag is on, or whenever the target is not the
		/// whole row.
		/// </summary>
		public bool EnableIfCustomPosition() => customPosition || !EnableCustomPositionIf();
		/// <summary>
		/// Once accelerationDuration has a value, position and scale ignore this ease, so it stops
		/// being editable.
		/// </summary>
		public bool EnableEaseIf() => EnableIfCustomPosition() && !accelerationDuration.HasValue;
		#endregion



		#region Deprecated stuff
		/// <summary>
		/// Shown only for a whole-row move with customPosition off, when none of the movement
		/// properties apply.
		/// </summary>
		public bool EnableOffDescriptionIf() => !EnableIfCustomPosition();
		#endregion

		#region Additional v22 properties
		public bool EnableAccelerationIf() => EnableIfCustomPosition();
		/// <summary>
		/// Deceleration is only read inside the accelerationDuration branch of SetMovingTweens, so
		/// it needs acceleration set first.
		/// </summary>
		public bool EnableDecelerationIf() => EnableIfCustomPosition() && accelerationDuration.HasValue;

		#endregion



		public override void Decode(Dictionary<string, object> dict)
		{
			// Runs first so the version check below overwrites whatever customPosition was
			// decoded.
			base.Decode(dict);
			
			// Levels saved before version 25 always get customPosition on.
			if (RDLevelData.current.settings.version < 25)
				customPosition = true;
		}

		public override void Run()
		{
			RunOnBeat(() =>
			{
				// A row without an entity makes the whole event do nothing.
				RowEntity ent = level.rows[row].ent;
				if (ent == null)
					return;

				if (rowTarget == MoveRowTarget.WholeRow)
				{
					// On the switch into custom positioning, the running whole-row position tweens
					// are killed without completing, so they cannot keep driving the transform
					// against the new tweens.
					if (!ent.customPosition && customPosition)
					{
						// Kill tweens when custom position gets enabled
						ent.positionTweenX.Kill(false);
						ent.positionTweenY.Kill(false);
					}
					// Set before RepositionRowsAndStrips so the repositioning sees the new flag.
					ent.customPosition = customPosition;

					// With customPosition off, no tweens are built for the whole row, and only the
					// room repositioning runs.
					if (customPosition)
						SetMovingTweens(ent);
					
					vfx.rooms[room].RepositionRowsAndStrips(false);
				}
				else
					SetMovingTweens(ent);

				// Moves of the whole row or the character lasting 0.001 beats or less set the
				// reflection's updateOriginY flag. This only happens when the level has
				// rowReflectionsJumping and the row has a reflection.
				if ((rowTarget == MoveRowTarget.WholeRow || rowTarget == MoveRowTarget.Character)
					&& scnGame.instance.currentLevel.rowReflectionsJumping
					&& ent.row.reflection != null
					&& duration <= 0.001f)
				{
					ent.row.reflection.updateOriginY = true;
				}
			});
		}

		private void SetMovingTweens(RowEntity ent)
		{
			// Acceleration and deceleration spans are converted from the same beat - 1 origin, so
			// all three values are in seconds, the unit the ease function receives.
			float durationSecs = conductor.DurationBeatsToTime(beat - 1, duration);

			EaseFunction easeFunction = null;

			if (accelerationDuration is {} acc)
			{
				float accelerationDurationSecs = conductor.DurationBeatsToTime(beat - 1, acc);
				float decelerationDurationSecs = conductor.DurationBeatsToTime(beat - 1, decelerationDuration ?? acc);

				// Two zero spans give no velocity profile. This writes Linear into the event's own
				// ease property, so it persists and also affects the angle and pivot tweens.
				if (accelerationDurationSecs == 0 && decelerationDurationSecs == 0)
				{
					ease = Ease.Linear;
				}
				else
				{
					// A zero deceleration is replaced by 0.001 s so the ease takes its
					// deceleration branch after the constant phase, not the branch that yields 0
					// there.
					easeFunction = VelocityBasedEase(accelerationDurationSecs,
						decelerationDurationSecs == 0 ? 0.001f : decelerationDurationSecs);
				}
			}

			// Position tweens use the container chosen here; any other enum value throws.
			Transform t = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.transform,
				MoveRowTarget.Character => ent.characterContainer,
				MoveRowTarget.Heart => ent.heartContainer,
				_ => throw new ArgumentOutOfRangeException(),
			};

			// Position
			if (rowPosition?.Unbox(level) is {} position)
			{
				// Example: posX 50 with RDWidth 352 gives targetX 176 in local space.
				if (position.Item1 is {} posX)
				{
					// Killing the previous tween for this target and axis first keeps two tweens
					// from driving the same coordinate.
					KillXTween(ent);
					
					float targetX = vfx.RDWidth * posX / 100f;
					var tweenX = t.DOLocalMoveX(targetX, durationSecs);
					if (easeFunction != null)
						tweenX.SetEase(easeFunction);
					else
						tweenX.SetEase(ease);
					tweenX.Done();
					// Stored so the next MoveRow on this target can kill it.
					SetXTween(ent, tweenX);
				}
				
				if (position.Item2 is {} posY)
				{
					KillYTween(ent);

					float targetY = vfx.RDHeight * posY / 100f;
					var tweenY = t.DOLocalMoveY(targetY, durationSecs);
					if (easeFunction != null)
						tweenY.SetEase(easeFunction);
					else
						tweenY.SetEase(ease);
					tweenY.Done();
					SetYTween(ent, tweenY);
				}
			}

			// Angle
			if (angle?.Unbox(level) is {} actualAngle)
			{
				// Rotation always gets the named ease, even when easeFunction is set.
				ent.Rotate(actualAngle, durationSecs, ease, rowTarget);
			}

			// Scale
			if (scale?.Unbox(level) is {} tuple)
			{
				// Character scale goes to the character's own transform, not the
				// characterContainer that position uses.
				if (rowTarget == MoveRowTarget.Character)
					t = ent.character.transform;

				if (tuple.Item1 is {} scaleX)
				{
					KillScaleTweenX(ent);
					var tweenScale = t.DOScaleX(scaleX, durationSecs);
					if (easeFunction != null)
						tweenScale.SetEase(easeFunction);
					else
						tweenScale.SetEase(ease);
					tweenScale.Done();
					SetScaleTweenX(ent, tweenScale);
				}
				
				if (tuple.Item2 is {} scaleY)
				{
					KillScaleTweenY(ent);
					var tweenScale = t.DOScaleY(scaleY, durationSecs);
					if (easeFunction != null)
						tweenScale.SetEase(easeFunction);
					else
						tweenScale.SetEase(ease);
					tweenScale.Done();
					SetScaleTweenY(ent, tweenScale);
				}
			}

			// The pivot tween reuses ent.pivotTweenX and is killed and replaced the same way as
			// the other tweens.
			if (pivot is {} p && rowTarget == MoveRowTarget.WholeRow)
			{
				ent.pivotTweenX?.Kill(false);
				ent.pivotTweenX =
					DOTween.To(() => ent.pivot, x => ent.pivot = x, p, durationSecs)
						.SetEase(ease)
						.Done();
			}
		}

		/// <summary>
		/// Picks the stored X position tween matching rowTarget; null means nothing to stop, and
		/// Kill(false) leaves the transform where it is.
		/// </summary>
		private void KillXTween(RowEntity ent)
		{		
			var prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.positionTweenX,
				MoveRowTarget.Character => ent.charPositionTweenX,
				MoveRowTarget.Heart => ent.heartPositionTweenX,
				_ => throw new ArgumentOutOfRangeException(),
			};
			prev?.Kill(false);
		}
		/// <summary>
		/// Must pick the same field that KillXTween reads, or the next event could not kill this
		/// tween.
		/// </summary>
		private void SetXTween(RowEntity ent, Tween tween)
		{
			switch (rowTarget)
			{
				case MoveRowTarget.WholeRow:
					ent.positionTweenX = tween;
					break;
				case MoveRowTarget.Character:
					ent.charPositionTweenX = tween;
					break;
				case MoveRowTarget.Heart:
					ent.heartPositionTweenX = tween;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(rowTarget), rowTarget, null);
			}
		}
		/// <summary>
		/// Y counterpart of KillXTween over the positionTweenY fields.
		/// </summary>
		private void KillYTween(RowEntity ent)
		{
			var prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.positionTweenY,
				MoveRowTarget.Character => ent.charPositionTweenY,
				MoveRowTarget.Heart => ent.heartPositionTweenY,
				_ => throw new ArgumentOutOfRangeException(),
			};
			prev?.Kill(false);
		}
		/// <summary>
		/// Y counterpart of SetXTween; it must stay in step with KillYTween.
		/// </summary>
		private void SetYTween(RowEntity ent, Tween tween)
		{
			switch (rowTarget)
			{
				case MoveRowTarget.WholeRow:
					ent.positionTweenY = tween;
					break;
				case MoveRowTarget.Character:
					ent.charPositionTweenY = tween;
					break;
				case MoveRowTarget.Heart:
					ent.heartPositionTweenY = tween;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(rowTarget), rowTarget, null);
			}
		}
		/// <summary>
		/// Kill() with no argument uses DOTween's default of not completing, like the position
		/// helpers.
		/// </summary>
		private void KillScaleTweenX(RowEntity ent)
		{
			var prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.scaleTweenX,
				MoveRowTarget.Character => ent.charScaleTweenX,
				MoveRowTarget.Heart => ent.heartScaleTweenX,
				_ => throw new ArgumentOutOfRangeException(),
			};
			prev?.Kill();
		}
		/// <summary>
		/// Each switch arm assigns tween to the scale field for rowTarget, and the assignment is
		/// what matters here.
		/// </summary>
		private void SetScaleTweenX(RowEntity ent, Tween tween)
		{
			Tween prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.scaleTweenX = tween,
				MoveRowTarget.Character => ent.charScaleTweenX = tween,
				MoveRowTarget.Heart => ent.heartScaleTweenX = tween,
				_ => throw new ArgumentOutOfRangeException(nameof(rowTarget), rowTarget, null),
			};
		}
		/// <summary>
		/// Y counterpart of KillScaleTweenX.
		/// </summary>
		private void KillScaleTweenY(RowEntity ent)
		{
			var prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.scaleTweenY,
				MoveRowTarget.Character => ent.charScaleTweenY,
				MoveRowTarget.Heart => ent.heartScaleTweenY,
				_ => throw new ArgumentOutOfRangeException(),
			};
			prev?.Kill();
		}
		/// <summary>
		/// Y counterpart of SetScaleTweenX, pairing with KillScaleTweenY.
		/// </summary>
		private void SetScaleTweenY(RowEntity ent, Tween tween)
		{
			Tween prev = rowTarget switch
			{
				MoveRowTarget.WholeRow => ent.scaleTweenY = tween,
				MoveRowTarget.Character => ent.charScaleTweenY = tween,
				MoveRowTarget.Heart => ent.heartScaleTweenY = tween,
				_ => throw new ArgumentOutOfRangeException(nameof(rowTarget), rowTarget, null)
			};
		}

		/// <summary>
		/// Builds a DOTween EaseFunction with a trapezoidal velocity profile: linear speed-up over
		/// accelerationDuration, constant speed, then linear slow-down over decelerationDuration.
		/// Both spans are in the same seconds as the tween duration. The result is progress clamped
		/// to 0..1.
		/// </summary>
		public static EaseFunction VelocityBasedEase(float accelerationDuration, float decelerationDuration)
		{
			return (time, duration, overshoot, period) =>
			{
				// Normalised progress through the tween; each phase length below is a fraction of
				// the same duration.
				float t = Mathf.Clamp01(time / duration);

				float accelPhaseDurationRatio = Mathf.Clamp01(accelerationDuration / duration);
				float decelPhaseDurationRatio = Mathf.Clamp01(decelerationDuration / duration);
				// Negative when the two spans together are longer than the tween, which selects
				// the triangular branch below.
				float constPhaseDurationRatio = 1 - accelPhaseDurationRatio - decelPhaseDurationRatio;

				float easedTime = 0;

				// For not exceeded events
				if (constPhaseDurationRatio >= 0)
				{
					// Chosen so the area under the velocity curve is 1. Example: accel 0.25, decel
					// 0.25 gives const 0.5 and vmax = 1 / (0.5 + 0.25) ≈ 1.333.
					float vmax = 1 / (constPhaseDurationRatio + 0.5f * (accelPhaseDurationRatio + decelPhaseDurationRatio));

					// Before acceleration ends
					if (accelPhaseDurationRatio > 0 && t < accelPhaseDurationRatio)
					{
						// Distance under a linear ramp. In the example at t = 0.25 this gives 0.5
						// × 1.333 × 0.25 ≈ 0.167.
						easedTime = 0.5f * (vmax / accelPhaseDurationRatio) * t * t;
					}
					// After acceleration ends and before constant ends
					else if (t < accelPhaseDurationRatio + constPhaseDurationRatio)
					{
						// Acceleration distance plus constant speed. In the example at t = 0.75
						// this gives 0.167 + 1.333 × 0.5 ≈ 0.833.
						easedTime = (0.5f * vmax) * accelPhaseDurationRatio + vmax * (t - accelPhaseDurationRatio);
					}
					// After constant ends
					else
					{
						// Check whether everything ends w/o deceleration
						if (decelPhaseDurationRatio <= 0)
						{
							easedTime = 0;
						}
						else
						{
							float decelPhaseTimeRatio = t - (accelPhaseDurationRatio + constPhaseDurationRatio);
							// Earlier phases plus the slowing ramp. In the example at t = 1 this
							// gives 0.167 + 0.667 + 0.333 − 0.167 = 1.
							easedTime = 0.5f * vmax * accelPhaseDurationRatio
							            + vmax * constPhaseDurationRatio
							            + vmax * decelPhaseTimeRatio - 0.5f * (vmax / decelPhaseDurationRatio) * decelPhaseTimeRatio * decelPhaseTimeRatio;
						}
					}
				}
				// For exceeded events create peak velocity
				else
				{
					// The spans are rescaled to share the whole tween with no constant phase.
					// Example: 0.75 and 0.75 become 0.5 and 0.5.
					float totalEventDurationRatio = accelPhaseDurationRatio + decelPhaseDurationRatio;
					// Falls back to linear progress when both ratios are zero.
					if (totalEventDurationRatio <= 0)
						return t;
						
					float accelPhaseDurationRatioInEvent = accelPhaseDurationRatio / totalEventDurationRatio;
					float decelPhaseDurationRatioInEvent = decelPhaseDurationRatio / totalEventDurationRatio;

					// A triangle with base 1 has area 1 only with a peak of 2.
					float peakVelocity = 2f;  // Or, 2 / (1)

					// Before acceleration ends
					if (t < accelPhaseDurationRatioInEvent)
					{
						// In the 0.5/0.5 example at t = 0.5 this gives 0.5 × 2 / 0.5 × 0.25 = 0.5,
						// the midpoint.
						easedTime = 0.5f * (peakVelocity / accelPhaseDurationRatioInEvent) * t * t;
					}
					// After acceleration ends
					else
					{
						var decelPhaseTimeRatio = t - accelPhaseDurationRatioInEvent;

						easedTime = 0.5f * peakVelocity * accelPhaseDurationRatioInEvent
						            + peakVelocity * decelPhaseTimeRatio
						            - 0.5f * (peakVelocity / decelPhaseDurationRatioInEvent) * decelPhaseTimeRatio * decelPhaseTimeRatio;
					}
				}

				// Clamping keeps rounding in the formulas from pushing progress outside 0..1.
				return Mathf.Clamp01(easedTime);
			};
		}

		public override string GetTooltipText()
		{
			// Returns no tooltip when the row index has no editor row data.
			if (editor.rowsData == null || editor.rowsData.Count == 0 || row >= editor.rowsData.Count)
				return string.Empty;

			string rowStr = editor.rowsData[row].GetRowString();
			if (rowTarget != MoveRowTarget.WholeRow)
				rowStr = $"{rowStr} - " + RDString.GetEnumValue(rowTarget);
			List<string> lines = new() { rowStr };

			// Values are listed only when the movement properties are in effect, the same
			// condition as EnableIfCustomPosition.
			if (rowTarget != MoveRowTarget.WholeRow || customPosition)
			{
				// Each expression is listed only when its bool conversion is true. pivot is listed
				// for any non-null value, including 0.
				if (rowPosition.HasValue && (bool)rowPosition.Value)
					lines.Add($"{RDString.Get("editor.MoveRow.rowPosition")} {rowPosition}");
				if (scale.HasValue && (bool)scale.Value)
					lines.Add($"{RDString.Get("editor.MoveRow.scale")} {scale}");
				if (angle.HasValue && (bool)angle.Value)
					lines.Add($"{RDString.Get("editor.MoveRow.angle")} {angle}");
				if (pivot != null)
					lines.Add($"{RDString.Get("editor.MoveRow.pivot")} {pivot}");
			}

			return string.Join('\n', lines);
		}
	}
}
