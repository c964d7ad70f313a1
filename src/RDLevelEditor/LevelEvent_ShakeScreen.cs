/*
 * Level event that shakes the camera in each of its rooms at one of three fixed strengths.
 * `shakeLevel` sets the amount for normal shakes, and the duration and strength for smooth and
 * rotate shakes. Example: Medium gives 10, or 0.6 and 3. Normal may be swapped for the level's
 * smooth or rotate setting.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop)]
	public class LevelEvent_ShakeScreen : LevelEvent_Base
	{
		[JsonProperty(""), Slider(null, "ShakeScreen")]
		public StrengthLevel shakeLevel { get; set; } = StrengthLevel.Medium;
		[JsonProperty(""), Dropdown(new string[] { "Normal", "Smooth", "Rotate" })]
		public EditorShakeType shakeType { get; set; }
		
		public override void Run()
		{
			int amount;
			float smoothDuration;
			float smoothStrength;
			switch (shakeLevel)
			{
				case StrengthLevel.High:
					amount = 20;
					smoothDuration = 1f;
					smoothStrength = 4;
					break;
				case StrengthLevel.Medium:
					amount = 10;
					smoothDuration = 0.6f;
					smoothStrength = 3;
					break;
				case StrengthLevel.Low:
					amount = 5;
					smoothDuration = 0.3f;
					smoothStrength = 2;
					break;
				default:
					// Any other level throws before anything is scheduled.
					throw new ArgumentOutOfRangeException();
			}
			
			foreach (int room in rooms)
			{
				if (shakeType == EditorShakeType.Normal)
				{
					if (level.smoothShake)
					{
						// Writes back to the `shakeType` property, so the event keeps Smooth or
						// Rotate after this run.
						shakeType = EditorShakeType.Smooth;
					}
					else if (level.rotateShake)
					{
						shakeType = EditorShakeType.Rotate;
					}
				}
				if (shakeType == EditorShakeType.Smooth)
				{
					RunOnBeat(delegate
					{
						vfx.ShakeCamSmooth(smoothDuration, smoothStrength, room);
					});
				}
				else if (shakeType == EditorShakeType.Rotate)
				{
					RunOnBeat(delegate
					{
						vfx.ShakeCamRotate(smoothDuration, smoothStrength, room);
					});
				}
				else
				{
					RunOnBeat(delegate
					{
						// Normal shakes use only `amount`; `smoothDuration` and `smoothStrength`
						// are unused.
						vfx.ShakeCam(15, amount, room);
					});
				}
			}
		}
	}
}
