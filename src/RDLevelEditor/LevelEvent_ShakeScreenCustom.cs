/*
 * Level event that shakes each room's camera with a user-set duration, amplitude and frequency, in
 * one of four styles. The duration is read as beats when `useBeats` is set, otherwise as seconds.
 * Normal uses `RDUtils.ShakeWithDuration`. Smooth and Rotate clear the camera's previous tween and
 * store a new DOTween shake. BassDrop calls `vfx.BassDropNew`.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop)]
	public class LevelEvent_ShakeScreenCustom : LevelEvent_Base
	{
		[JsonProperty(""), InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40), FloatInfo(0, float.PositiveInfinity)]
		public float duration { get; set; } = 0.5f;
		[JsonProperty(""), FloatInfo(0, 50)]
		public float amplitude { get; set; } = 1f;
		[JsonProperty("", "", null, "", false, true, "EnableFrequencyIf"), FloatInfo(0, 50)]
		public float frequency { get; set; } = 10f;
		[JsonProperty(""), Dropdown(new string[] { "Normal", "Smooth", "Rotate", "BassDrop" })]
		public EditorShakeType shakeType { get; set; }
		[JsonProperty("", "", null, "", false, true, "EnableFadeOutIf"), Checkbox]
		public bool fadeOut { get; set; }
		[JsonProperty(""), Checkbox]
		public bool useBeats { get; set; }

		public bool EnableFrequencyIf() => shakeType != EditorShakeType.Normal;
		public bool EnableFadeOutIf() => shakeType == EditorShakeType.Smooth || shakeType == EditorShakeType.Rotate;
		
		public override void Run()
		{
			// A zero or negative duration schedules nothing.
			if (duration <= 0)
			{
				return;
			}

			float secs = useBeats ? conductor.DurationBeatsToTime(beat - 1, duration) : duration;
			// Scaled for DOTween's vibrato count: 10 gives 100, 2.34 gives 23.
			int freq = Mathf.RoundToInt(frequency * 10);
			
			foreach (int room in rooms)
			{
				// The camera is looked up when `Run` executes, not when the beat fires.
				RDCamera cam = vfx.GetCamera(room);
				switch (shakeType)
				{
					case EditorShakeType.Normal:
					// Any unlisted shake type behaves like Normal.
					default:
						RunOnBeat(delegate
						{
							// Amplitude is rounded: 1.4 shakes as 1, 1.6 as 2.
							RDUtils.ShakeWithDuration(cam, secs, Mathf.RoundToInt(amplitude));
						});
						break;
					
					case EditorShakeType.Smooth:
						RunOnBeat(delegate
						{
							// Clearing first means a new smooth shake replaces the running one
							// instead of stacking on it.
							cam.ClearSmoothShake();
							// Shakes only on x and y with randomness 90 and no snapping; with
							// `fadeOut` set, the shake eases out over `secs`.
							cam.smoothShake = cam.transform.DOShakePosition(secs, new Vector3(amplitude, amplitude, 0), freq, 90, false, fadeOut);
						});
						break;
					
					case EditorShakeType.Rotate:
						RunOnBeat(delegate
						{
							cam.ClearRotateShake();
							cam.rotateShake = cam.transform.DOShakeRotation(secs, amplitude, freq, 90, fadeOut);
						});
						break;
					
					case EditorShakeType.BassDrop:
						RunOnBeat(delegate
						{
							// BassDrop takes frequency unscaled and rounded, and 1.5 times `secs`
							// as its fourth argument: 0.5 s gives 0.75.
							vfx.BassDropNew(room, amplitude, secs, secs*1.5f, Mathf.RoundToInt(frequency));
						});
						break;
				}
			}
		}

		public override string GetTooltipText()
		{
			var sb = new List<string>
			{
				RDString.GetEnumValue(shakeType),
				$"{RDString.Get("editor.ShakeScreenCustom.amplitude")} {amplitude}",
			};
			// Frequency and fade-out are listed only for the styles where the inspector enables
			// them.
			if (EnableFrequencyIf())
			{
				sb.Add($"{RDString.Get("editor.ShakeScreenCustom.frequency")} {frequency}");
			}
			if (EnableFadeOutIf() && fadeOut)
			{
				sb.Add(RDString.Get("editor.ShakeScreenCustom.fadeOut"));
			}
			return string.Join('\n', sb);
		}
	}
}
