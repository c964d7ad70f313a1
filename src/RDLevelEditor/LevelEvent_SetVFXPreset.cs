/*
 * Level event that enables, tunes or disables a visual effect preset in one or more rooms. Which
 * fields are editable depends on the preset's `VFXInfos` entry, through the `Enable*If` methods
 * named in the `JsonProperty` attributes. `Decode` registers legacy presets with the inspector
 * panel and takes rooms usage from the preset. `Prepare` records the preset in each room's
 * `preloadedVFX`. `Run` schedules `AddThemeFX` or `DisableThemeFX` on the beat, except for
 * MiawMiaw, which `RunPrebar` handles on room 0 instead.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using RDTools;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, -10, RoomsUsage.ManyRooms)]
	public class LevelEvent_SetVFXPreset : LevelEvent_Base, IDurationHaver
	{
		[JsonProperty("", ""), Dropdown(new string[0], true)]
		public RDThemeFX preset { get; set; }
		[JsonProperty("", "", null, "", false, true, "EnableIf")]
		public bool enable { get; set; } = true;
		[JsonProperty("", "", null, "", false, true, "EnableThresholdIf")]
		public float threshold { get; set; } = 0.3f;
		[JsonProperty("", "", null, "", false, true, "EnableIntensityIf"), InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40), FloatInfo(-9999, 9999)]
		public float intensity { get; set; } = 100;
		[JsonProperty("", "", null, "", false, true, "EnableColorIf"), ColorInfo(false)]
		public ColorOrPalette color { get; set; } = Color.white;
		[JsonProperty("", "", null, "", false, true, "EnableXYIf"), PositionPicker(false, false)]
		public Float2 amount { get; set; } = new Float2(1, 1);
		[JsonProperty("", "", null, "", false, true, "EnableSpeedIf"), InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40), FloatInfo(-9999, 9999)]
		public float speedPerc { get; set; } = 100;
		[JsonProperty("", "", null, "", false, true, "EnableEaseIf"), InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40)]
		public float duration { get; set; }
		[JsonProperty("", "", null, "", false, true, "EnableEaseIf")]
		public Ease ease { get; set; } = Ease.Linear;

		/// <summary>
		/// Every other field is gated on `enable`, and `enable` itself is hidden for DisableAll.
		/// </summary>
		public bool EnableIf() => preset != RDThemeFX.DisableAll;
		/// <summary>
		/// Each gate combines `enable` with one capability flag of the current preset in
		/// `VFXInfos`.
		/// </summary>
		public bool EnableThresholdIf() => enable && RDEditorConstants.VFXInfos[preset].hasThreshold;
		public bool EnableColorIf() => enable && RDEditorConstants.VFXInfos[preset].hasColor;
		public bool EnableIntensityIf() => enable && RDEditorConstants.VFXInfos[preset].hasIntensity;
		public bool EnableXYIf() => enable && RDEditorConstants.VFXInfos[preset].hasXY;
		public bool EnableSpeedIf() => enable && RDEditorConstants.VFXInfos[preset].hasSpeed;
		public bool EnableEaseIf() => enable && RDEditorConstants.VFXInfos[preset].hasEase;

		public void UpdateRoomsUsage()
		{
			roomsUsage = RDEditorConstants.VFXInfos[preset].roomsUsage;
			SanitizeRoomsData();
		}
		
		public override IEnumerator Prepare()
		{
			foreach (int index in rooms)
			{
				// Room -1 is skipped because it is not an index into `game.rooms`.
				if (index != -1)
				{
					List<RDThemeFX> presets = game.rooms[index].preloadedVFX;
					// Keeps each preset at most once per room's preload list.
					if (!presets.Contains(preset))
					{
						presets.Add(preset);
					}
				}
			}
			prepared = true;
			yield return null;
		}
		
		public override string Encode()
		{
			string eventJson = base.Encode();
			// Example: with amount (1, 2), ", \"speed\": [1, 2]" becomes ", \"floatX\": 1,
			// \"floatY\": 2"; if the base text does not contain that exact fragment, the JSON is
			// left as is.
			if (EnableXYIf())
			{
				// The xy amount is written as floatX and floatY instead of a speed pair.
				eventJson = eventJson.Replace(string.Format(", \"speed\": [{0}, {1}]", amount.x, amount.y), string.Format(", \"floatX\": {0}, \"floatY\": {1}", amount.x, amount.y));
			}
			return eventJson;
		}

		public override void Decode(Dictionary<string, object> dict)
		{
			base.Decode(dict);

			// `EnableXYIf` reads the preset, which `base.Decode` has just set, so this must come
			// after it.
			if (dict.ContainsKey("floatX") && dict.ContainsKey("floatY") && EnableXYIf())
			{
				amount = new Float2(float.Parse(dict["floatX"].ToString()), float.Parse(dict["floatY"].ToString()));
			}
			
			// Registering here is what lets a legacy preset show in the panel's dropdown.
			if (RDEditorConstants.VFXInfos[preset].legacy)
			{
				InspectorPanel_SetVFXPreset.AddLegacyPresetToLevel(preset);
			}

			UpdateRoomsUsage();
		}
		
		public override void Run()
		{
			// MiawMiaw is handled only in `RunPrebar`.
			if (preset == RDThemeFX.MiawMiaw)
				return;
			
			foreach (int room in rooms)
			{
				// One scheduled delegate per room, each capturing its own `room`.
				RunOnBeat(delegate
				{
					if (preset == RDThemeFX.DisableAll)
					{
						// On room -1, DisableAll switches off every preset whose usage is
						// ManyRoomsAndOnTop.
						if (room == -1)
						{
							foreach (var vfxInfo in RDEditorConstants.VFXInfos)
							{
								if (vfxInfo.Value.roomsUsage == RoomsUsage.ManyRoomsAndOnTop)
								{
									level.DisableThemeFX(vfxInfo.Key, room);
								}
							}
						}
						else
						{
							// For a real room, DisableAll itself is passed to `AddThemeFX` with
							// -999 for each numeric argument.
							level.AddThemeFX(preset, room, -999f, -999f, -999f, -999, Ease.Linear, default(Color));
						}
					}
					else
					{
						if (enable)
						{
							debugStatsCustom = "enable";
							if (preset == RDThemeFX.Bloom)
							{
								// Bloom also writes tint, threshold and the raw intensity, not
								// divided by 100, onto the room.
								var r = game.rooms[room];
								r.bloomTint = color.ToColor();
								r.bloomThreshold = threshold;
								r.bloomIntensity = intensity;
							}

							// WavyRows takes its x from `speedPerc` as a fraction, so 150 gives
							// 1.5; other presets use `amount.x`.
							float calcAmountX = preset == RDThemeFX.WavyRows ? speedPerc / 100f : amount.x;
							// Converts the duration in beats to seconds, counted from `beat - 1`.
							float calcDurationSeconds = conductor.DurationBeatsToTime(beat - 1, duration);

							// Intensity is a percentage: 100 gives 1, 40 gives 0.4.
							level.AddThemeFX(preset, room, calcAmountX, amount.y, intensity / 100f, calcDurationSeconds, ease, color.ToColor());
						}
						else
						{
							debugStatsCustom = "disable";
							level.DisableThemeFX(preset, room);
						}
					}
				});
			}
		}
		
		public override void RunPrebar()
		{
			// Only MiawMiaw acts here; it always targets room 0, whatever `rooms` holds.
			if (preset != RDThemeFX.MiawMiaw)
				return;
			
			if (enable)
			{
				level.AddThemeFX(preset, 0, -999, -999, -999, -999, Ease.Linear, default(Color));
			}
			else
			{
				level.DisableThemeFX(preset, 0);
			}
		}

		public override string GetTooltipText()
		{
			var sb = new List<string>
			{
				RDString.GetEnumValue(preset)
			};
			// The tooltip is the preset name, then either the off text or the intensity with a
			// percent sign, such as "100%".
			if (!enable)
			{
				sb.Add(RDString.Get("editor.off"));
			}
			else if (EnableIntensityIf())
			{
				sb.Add(intensity.ToString() + "%");
			}
			return string.Join('\n', sb);
		}
	}
}
