using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the room camera's frames of the bar (as the song times they were taken at) and, from a stutter's beat, shows again
/// the frames of its source beats, loops times over, before the live picture comes back.
/// </summary>
public class scrStutter : MonoBehaviour
{
	private struct Stutter
	{
		public double start;
		public double end;
		public double source;
		public double length;
	}

	private readonly List<double> frames = new List<double>();

	private readonly List<Stutter> stutters = new List<Stutter>();

	/// <summary>
	/// The song time of the frame shown, or NaN while the camera shows the live picture.
	/// </summary>
	[NonSerialized] public double shownTime = double.NaN;

	public void AddStutter(float beat, float sourceBeat, float length, int loops, bool flag = false, int room = 0)
	{
		scrConductor conductor = scrConductor.instance;
		double start = conductor.startOfNextBar + conductor.BeatToTime(beat);
		double source = conductor.startOfNextBar + conductor.BeatToTime(sourceBeat);
		double seconds = conductor.BeatToTime(sourceBeat + length) - conductor.BeatToTime(sourceBeat);
		stutters.Add(new Stutter { start = start, end = start + seconds * loops, source = source, length = seconds });
		Debug.Log(FormattableString.Invariant($"Stutter on {name}: beats {sourceBeat + 1}-{sourceBeat + 1 + length} shown {loops} time(s) from {start:0.###} s"));
	}

	public void EndStutterOnBeat(float beat)
	{
		scrConductor conductor = scrConductor.instance;
		double time = conductor.startOfNextBar + conductor.BeatToTime(beat);
		for (int i = 0; i < stutters.Count; i++)
		{
			Stutter stutter = stutters[i];
			stutter.end = Math.Min(stutter.end, time);
			stutters[i] = stutter;
		}
	}

	public void ClearStutterCache()
	{
		double now = scrConductor.instance.visualPos;
		stutters.RemoveAll(s => s.end <= now);
		if (stutters.Count == 0)
		{
			frames.Clear();
		}
	}

	private void LateUpdate()
	{
		double now = scrConductor.instance.visualPos;
		shownTime = double.NaN;
		foreach (Stutter stutter in stutters)
		{
			if (now >= stutter.start && now < stutter.end && frames.Count > 0)
			{
				double wanted = stutter.source + (now - stutter.start) % stutter.length;
				int index = frames.FindLastIndex(t => t <= wanted);
				shownTime = frames[Math.Max(index, 0)];
				return;
			}
		}
		frames.Add(now);
	}
}
