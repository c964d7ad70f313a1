/*
 * Event that sets a motion preset on one game window dancer. The Enable…If methods decide which
 * fields apply to the chosen preset and same-preset behavior. Decode rewrites values saved by
 * older level versions into their current meaning. Run converts percentages, degrees and beats
 * into the units the dancer takes. It then passes them, with flags saying which values are set, to
 * ChangePreset, adjusts the pivot, and calls UpdatePreset.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
	public class LevelEvent_NewWindowDance : LevelEvent_Base, IDurationHaver
	{
		/// <summary>
		/// Only the Windows tab uses y as the dancer index; any other tab targets dancer 0.
		/// </summary>
		public int window => tab == Tab.Windows ? y : 0;
		
		[JsonProperty("", "", null, "", false, true, null)]
		public WindowDancePreset preset { get; set; }
		[JsonProperty("", "", null, "", false, true, nameof(EnableReferenceIf)), ToggleGroup]
		public ReferenceType reference { get; set; } = ReferenceType.Game;
		[JsonProperty("", "", null, "", false, true, nameof(EnablePresetBehaviorIf)), ToggleGroup(false, null, null, null, true, null, 14)]
		public SamePresetBehavior samePresetBehavior { get; set; } = SamePresetBehavior.Reset;
		[JsonProperty("", "", null, "", false, true, null)]
		public Float2 position { get; set; } = new Float2(50f, 50f);
		[JsonProperty("", "", null, "", false, true, nameof(EnableSpeedIf)), InputField("%/beat")]
		public float speed { get; set; }
		[JsonProperty("", "", null, "", false, true, nameof(EnableUseCircleIf))]
		public bool useCircle { get; set; } = false;
		[
			JsonProperty("", "", null, "", false, true, nameof(EnableAmplitudeIf)),
			Off,
			InputField("%")
		]
		public float? amplitude { get; set; } = 0f;
		[JsonProperty("", "", null, "", false, true, nameof(EnableAmplitudeVectorIf))]
		public Float2 amplitudeVector { get; set; } = new Float2(0f, 0f);
		[JsonProperty("", "", null, "", false, true, nameof(EnableAngleIf)), Off, InputField("°")]
		public float? angle { get; set; } = 0f;
		[JsonProperty("", "", null, "", false, true, nameof(EnableFrequencyIf)), InputField("/beat")]
		public float frequency { get; set; }
		[JsonProperty("", "", null, "", false, true, nameof(EnablePeriodIf)), InputField("beats")]
		public float period { get; set; }
		[JsonProperty("", "", null, "", false, true, nameof(EnableEaseTypeIf)), ToggleGroup]
		public EasingType easeType { get; set; }
		[JsonProperty("", "", null, "", false, true, nameof(EnableSubEaseIf))]
		public Ease subEase { get; set; } = Ease.Linear;
		[JsonProperty("", "", null, "", false, true, null), InputField("beats")]
		public float easingDuration
		{
			get => duration;
			set => duration = value;
		}
		public float duration { get; set; } = 1f;
		[JsonProperty("", "", null, "", false, true, null)]
		public Ease ease { get; set; } = Ease.Linear;

		/// <summary>
		/// Ellipse without useCircle, and ShakePer, take separate x and y amplitudes; every other
		/// preset takes one scalar amplitude.
		/// </summary>
		bool amplitudeIsVector => preset == WindowDancePreset.Ellipse && !useCircle || preset == WindowDancePreset.ShakePer;
		bool presetBehaviorIsKeep => samePresetBehavior == SamePresetBehavior.Keep;

		public bool EnableReferenceIf() => preset == WindowDancePreset.Move;
		public bool EnablePresetBehaviorIf() => preset != WindowDancePreset.Move;
		/// <summary>
		/// Each of these reads as (preset is one of the listed values) &amp;&amp; !keep. Under
		/// Keep, speed, frequency, period, subEase and easeType are hidden, while amplitude,
		/// position and the Sway/Ellipse angle stay editable.
		/// </summary>
		public bool EnableSpeedIf() => preset is WindowDancePreset.Wrap or WindowDancePreset.Ellipse && !presetBehaviorIsKeep;
		public bool EnableUseCircleIf() => preset == WindowDancePreset.Ellipse;
		public bool EnableAmplitudeIf() => !amplitudeIsVector && preset is WindowDancePreset.Sway or WindowDancePreset.Wrap or WindowDancePreset.Ellipse or WindowDancePreset.ShakePer;
		public bool EnableAmplitudeVectorIf() => amplitudeIsVector && preset is WindowDancePreset.Sway or WindowDancePreset.Wrap or WindowDancePreset.Ellipse or WindowDancePreset.ShakePer;
		public bool EnableAngleIf() => preset is WindowDancePreset.Sway or WindowDancePreset.Ellipse || (preset == WindowDancePreset.Wrap && !presetBehaviorIsKeep);
		public bool EnableFrequencyIf() => preset is WindowDancePreset.Sway or WindowDancePreset.Wrap or WindowDancePreset.ShakePer && !presetBehaviorIsKeep;
		public bool EnablePeriodIf() => preset == WindowDancePreset.ShakePer && !presetBehaviorIsKeep;
		public bool EnableSubEaseIf() => preset is WindowDancePreset.Sway or WindowDancePreset.ShakePer && !presetBehaviorIsKeep;
		public bool EnableEaseTypeIf() => preset == WindowDancePreset.Sway && !presetBehaviorIsKeep;

		public override void Decode(Dictionary<string, object> dict)
		{
			base.Decode(dict);
			const int WINDOW_DANCE_OVERHAUL_VERSION = 56;
			const int WINDOW_DANCE_RENAME_EASINGS = 63;
			int levelVersion = RDLevelData.current.settings.version;
			// Migration for levels older than the overhaul version; applies only to fields present
			// in the old layout.
			if (levelVersion < WINDOW_DANCE_OVERHAUL_VERSION)
			{
				if (dict.ContainsKey("usePosition"))
				{
					samePresetBehavior = SamePresetBehavior.Reset;
					if (RDUtils.ParseEnum(dict["usePosition"] as string, PositionType.New) == PositionType.Unused)
						position = Float2.empty;
				}
				const float oldIdleAngle = 90;
				const float oldAmplitudeDistanceUnit = 2;
				// A null angle stays null; otherwise the new angle is oldIdleAngle − (angle mod
				// 360). For example, 30 becomes 60, and 450 gives 90 − 90 = 0.
				angle = angle % 360 is { } a ? oldIdleAngle - a : null;
				switch (preset)
				{
					case WindowDancePreset.Wrap:
						// Wrap amplitudes are doubled: a scalar 10 becomes 20, and the vector is
						// scaled the same way.
						amplitude = amplitude * oldAmplitudeDistanceUnit;
						amplitudeVector *= oldAmplitudeDistanceUnit;
						break;
					case WindowDancePreset.Sway:
						subEase = ease;
						// The old easing duration becomes a per-beat frequency: 2 beats gives 0.5.
						// A value of 0 stays 0 rather than being divided.
						frequency = easingDuration is 0 ? easingDuration : 1f / easingDuration;
						break;
					case WindowDancePreset.ShakePer:
						subEase = ease;
						// Frequency must read period before period is overwritten. An old period
						// of 0.5 gives frequency 2, and 0 clamps to 0.001, giving 1000. The old
						// easing duration then moves into period and the easing duration is
						// zeroed.
						frequency = 1 / Mathf.Max(period, 0.001f);
						period = easingDuration;
						easingDuration = 0;
						break;
				}
			}

			// Ellipse speed is scaled by 100 for levels before the rename, so 0.5 becomes 50.
			if (levelVersion < WINDOW_DANCE_RENAME_EASINGS && preset == WindowDancePreset.Ellipse)
				speed *= 100;
		}
		
		public override void Run()
		{
			// Without a window choreographer the event does nothing.
			if (game.windowChoreographer is null)
				return;
			RunOnBeat(delegate
			{
				var dancer = game.windowChoreographer.dancers[window];
				// Uses the vector, or the scalar on both axes, or zero when the scalar amplitude
				// is null.
				var amount =
					amplitudeIsVector
						? amplitudeVector
						: amplitude is { } a
							? Float2.one * a
							: Float2.zero;
				// Move always keeps the current preset state, whatever samePresetBehavior holds.
				var preBehavior = preset == WindowDancePreset.Move ? SamePresetBehavior.Keep : samePresetBehavior;
				// Beat durations are converted to time by the conductor, starting from beat - 1.
				float easeDur = conductor.DurationBeatsToTime(beat - 1, easingDuration);
				float subEaseDur = conductor.DurationBeatsToTime(beat - 1, period);
				// Percent values become fractions, and axes that are not used become 0: position
				// 50 gives 0.5. Speed 100 with an unscaled crotchet of 0.5 gives 100/100/0.5 = 2.
				// The angle becomes radians, and frequency per beat becomes per unscaled crotchet.
				var info = new WindowDancePresetInfo
				{
					preset = preset,
					samePresetBehavior = preBehavior,
					pos = new Vector2(
						position.xUsed ? position.x / 100f : 0,
						position.yUsed ? position.y / 100f : 0),
					speed = speed / 100f / conductor.unscaledCrotchet,
					amplitude = new Vector2(
						amount.xUsed ? amount.x / 100f : 0,
						amount.yUsed ? amount.y / 100f : 0),
					angle = (angle is { } angl ? angl : 0) * Mathf.Deg2Rad,
					frequency = frequency / conductor.unscaledCrotchet,
					period = subEaseDur,
					easeType = easeType,
					subEase = subEase,
					easeDur = easeDur,
					ease = ease,
				};
				// A scalar amplitude marks both axes as used or neither; a vector reports each
				// axis separately.
				bool xUsed = !amplitudeIsVector ? amplitude.HasValue : amount.xUsed;
				bool yUsed = !amplitudeIsVector ? amplitude.HasValue : amount.yUsed;
				dancer.ChangePreset(info,
					position.xUsed, position.yUsed, angle.HasValue, xUsed, yUsed);
				// Only Move can use a reference other than Game. The pivot is reset to the centre
				// unless the reference is Game and the dancer is already in centre mode.
				var type = preset == WindowDancePreset.Move ? reference : ReferenceType.Game;
				if (type != ReferenceType.Game || !dancer.pivotIsInCenterMode)
					dancer.SetPivot(Float2.one * 0.5f, type, type, easeDur, ease);

				dancer.UpdatePreset();
				game.windowDanceEventCalled = true;
			});
		}

		/// <summary>
		/// The preset name, then lines for position when either axis is set, and for speed,
		/// amplitude and frequency only when they apply to the preset.
		/// </summary>
		public override string GetTooltipText()
		{
			var text = new List<string> { RDString.GetEnumValue(preset) };
			if (position.xUsed || position.yUsed)
				text.Add($"{RDString.Get("editor.NewWindowDance.position")} {position}");
			if (EnableSpeedIf())
				text.Add($"{RDString.Get("editor.NewWindowDance.speed")} {speed}{RDString.Get("editor.%/beat")}");
			if (amplitude is not null && EnableAmplitudeIf())
				text.Add($"{RDString.Get("editor.NewWindowDance.amplitude")} {amplitude}%");
			if (EnableFrequencyIf())
				text.Add($"{RDString.Get("editor.NewWindowDance.frequency")} {frequency}{RDString.Get("editor./beat")}");
			return string.Join('\n', text);
		}
	}
}
