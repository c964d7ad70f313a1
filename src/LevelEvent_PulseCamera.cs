/*
 * Schedules count camera zoom pulses in each of the event's rooms, spaced frequency beats apart
 * and starting at the event's beat. The pulses are grouped per room under a PulseCamera group
 * name. strength selects the zoom amount, and any strength outside 0 to 2 throws.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using Newtonsoft.Json; using Velvarex; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
/// <summary>
/// Pulses the camera zoom
/// </summary>
public class LevelEvent_PulseCamera : LevelEvent_Base
{
	[JsonProperty("")]
	[Slider, IntInfo(0, 2)]
	public int strength { get; set; } = 1;

	[JsonProperty("")]
	[InputField("pulses"), IntInfo(0, int.MaxValue)]
	public int count { get; set; } = 1;

	[JsonProperty("")]
	[InputField("beats"), FloatInfo(0, float.PositiveInfinity)]
	public float frequency { get; set; } = 1;

	public override void Run()
	{
		RunOnBeat(() =>
		{
			// The pulse duration is capped at 0.3 and at frequency. frequency is read here before
			// it is clamped below, so a frequency of 0 gives a duration of 0.
			float pulseTime = Mathf.Min(0.3f, frequency);
			bool lastBeat = beat + 1 >= conductor.crotchetsPerBar && !conductor.isScrubbingRefreshOnBar;
			float firstPulseBeat = beat - 1;
			float zoom = strength switch
			{
				0 => 0.03f,
				1 => 0.1f,
				2 => 0.2f,
				_ => throw new ArgumentOutOfRangeException()
			};
			frequency = Mathf.Max(0.001f, frequency);
			foreach (int room in rooms)
			{
				RDCamera cam = vfx.GetCamera(room).GetComponent<RDCamera>();
				string groupName = $"PulseCamera{room}";
				for (int i = 0; i < count; i++)
				{
					// Pulse i lands at beat - 1 + frequency * i. For example, beat 3 with
					// frequency 0.5 and count 3 schedules pulses at 2, 2.5 and 3. A count of 0
					// schedules nothing.
					scrExecuteOnCertainBeat.Add(() => cam.PulseCamera(zoom, pulseTime), firstPulseBeat + frequency * i, groupName, false, lastBeat);
				}
			}
		});
	}
}
}
