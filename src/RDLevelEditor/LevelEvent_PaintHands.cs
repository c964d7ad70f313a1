/*
 * Event that recolors the arms of hands in its rooms: border color, an optional pulsing border
 * glow, tint and opacity, all tweened over a duration. Run resolves the colors once, using clear
 * when the border or tint is off. It then calls TintArm for the left and/or right arm that hands
 * targets on each room's hand controller. TintArm tweens every sprite of the arm and creates or
 * removes its border glow tracker.
 */
using System.Linq;

using UnityEngine;
using DG.Tweening;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
	public class LevelEvent_PaintHands : LevelEvent_Base, IDurationHaver
	{
		[
			JsonProperty("", "", null, "", false, true, null),
			HandAttribute(null),
		]
		public Hand hands { get; set; } = Hand.Right;

		[JsonProperty("", "", null, "", false, true, nameof(EnableBorderColorIf))] public ColorOrPalette borderColor { get; set; } = Color.white;
		/// <summary>
		/// Null (Off) leaves existing glow trackers untouched; true replaces them with a new one;
		/// false deletes them.
		/// </summary>
		[JsonProperty("", "", "editor.TintRows.borderPulse", "", false, true, nameof(EnableBorderColorIf)), Off] public bool? borderPulse { get; set; } = true;
		[JsonProperty("", "", "editor.TintRows.borderPulseMin", "", false, true, nameof(EnableBorderPulseIf))] public float borderPulseMin { get; set; } = 0.1f;
		[JsonProperty("", "", "editor.TintRows.borderPulseMax", "", false, true, nameof(EnableBorderPulseIf))] public float borderPulseMax { get; set; } = 1;
		[JsonProperty("", "", null, "", false, true, null), ToggleGroup(true, null, null, null, false, null, 14)] public BorderType border { get; set; }
		[JsonProperty("", "", null, "", false, true, null)] public bool tint { get; set; } = false;
		[JsonProperty("", "", null, "", false, true, nameof(EnableTintColorIf))] public ColorOrPalette tintColor { get; set; } = Color.white;
		[JsonProperty("", "", null, "", false, true, null), SliderAlpha, IntInfo(0, 100)] public int opacity { get; set; } = 100;
		/// <summary>
		/// At 0 the ease field is hidden.
		/// </summary>
		[JsonProperty("", "", null, "", false, true, null), InputField("beats"), FloatInfo(0, float.PositiveInfinity)] public float duration { get; set; } = 0;
		[
			JsonProperty("", "", null, "", false, true, nameof(EnableDurationIf))
		] public Ease ease { get; set; } = Ease.Linear;
		
		public bool EnableDurationIf() => duration > 0;
		public bool EnableBorderColorIf() => border != BorderType.None;
		public bool EnableBorderPulseIf() => EnableBorderColorIf() && (borderPulse ?? false);
		public bool EnableTintColorIf() => tint;

		public void Validate()
		{
			// Keeps opacity within 0–100; for example, 150 becomes 100.
			opacity = Mathf.Clamp(opacity, 0, 100);
		}

		public override void Run()
		{
			RunOnBeat(delegate
			{
				var borderCol = border != BorderType.None ? borderColor.ToColor() : Color.clear;
				var tintCol = tint ? tintColor.ToColor() : Color.clear;
				// Percent to fraction: 75 becomes 0.75.
				float opacityVal = opacity * 0.01f;
				foreach (int room in rooms)
				{
					var hc = game.GetHandControllerFromInt(room);
					if (hc.DoesEnumTargetLeftHand(hands))
						TintArm(hc.leftArm, borderCol, tintCol, opacityVal, duration);
					if (hc.DoesEnumTargetRightHand(hands))
						TintArm(hc.rightArm, borderCol, tintCol, opacityVal, duration);
				}
			});
		}
		void TintArm(RDArm arm, Color borderColor, Color tintColor, float opacityVal, float duration)
		{
			// The beat duration is converted to time from beat - 1, once per arm.
			float durationTime = conductor.DurationBeatsToTime(beat - 1, duration, false);
			foreach (var ent in arm.allSprites)
			{
				// Null entries in allSprites are skipped.
				if (ent == null) continue;
				// Sprites listed in dontOutline get a clear border while still taking the tint and
				// opacity.
				Color thisBorderCol = arm.dontOutline.Contains(ent) ? Color.clear : borderColor;
				ent.SetBorderType(border == BorderType.Outline);
				#pragma warning disable CS0618
				ent.TweenColor(thisBorderCol, tintColor, durationTime, ease);
				#pragma warning restore CS0618
				ent.TweenOpacity(opacityVal, durationTime, ease);
				if (border != BorderType.None)
				{
					// Only an explicit true or false changes the glow tracker; null skips this
					// block.
					if (borderPulse is { } p)
					{
						// delete volume tracker based on old color
						if (ent.borderGlowTracker)
							ent.borderGlowTracker.Delete();

						if (p)
						{
							// The tracker pulses the sprite's border alpha between borderPulseMin
							// and borderPulseMax, starting from the alpha of the resolved border
							// color.
							ent.borderGlowTracker = scrVolumeTracker.CreateAlphaTracker(
								getVolume: () => ent.shaderData.borderColor,
								setVolume: col => ent.shaderData.borderColor = col,
								volMin: borderPulseMin,
								volMax: borderPulseMax,
								startingAlpha: borderColor.a);
						}
					}
				}
				else if (ent.borderGlowTracker)
				{
					// With no border, any glow tracker left from an earlier event is removed.
					ent.borderGlowTracker.Delete();
				}
			}
		}
		public override string GetTooltipText() => RDString.GetEnumValue(hands);
	}
}
