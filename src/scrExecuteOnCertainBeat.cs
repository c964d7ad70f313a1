using System;
using System.Collections.Generic;
using RDLevelEditor;
using UnityEngine;

/// <summary>
/// Actions waiting for a beat; the conductor runs them in song-time order.
/// </summary>
public class scrExecuteOnCertainBeat : MonoBehaviour
{
	private static readonly List<scrExecuteOnCertainBeat> queue = new List<scrExecuteOnCertainBeat>();

	public Action action;

	public float beat;

	public double barStart;

	public List<BPMChange> barBpms;

	/// <summary>
	/// The song time of the beat at the tempo in force in its bar, so a tempo change before the beat moves it.
	/// </summary>
	public double time => beat < 0f ? double.NegativeInfinity : barStart + scrConductor.TimeAtBeat(barBpms, beat);

	/// <summary>
	/// The beat counts from 0 at the start of the bar being prepared, or with onBar of the bar playing; a negative beat runs at once.
	/// The action runs with that bar as the bar being prepared.
	/// </summary>
	public static scrExecuteOnCertainBeat Add(Action action, float beat, string group = null, bool flag = false, bool onBar = false, LevelEventType eventType = LevelEventType.None)
	{
		scrConductor conductor = scrConductor.instance;
		scrExecuteOnCertainBeat entry = conductor.gameObject.AddComponent<scrExecuteOnCertainBeat>();
		entry.action = action;
		entry.beat = beat;
		(entry.barStart, entry.barBpms) = conductor.Bar(onBar);
		queue.Add(entry);
		return entry;
	}

	public static double NextTime()
	{
		queue.RemoveAll(e => e == null);
		return queue.Count == 0 ? double.PositiveInfinity : First().time;
	}

	private static scrExecuteOnCertainBeat First()
	{
		scrExecuteOnCertainBeat first = queue[0];
		foreach (scrExecuteOnCertainBeat e in queue)
		{
			if (e.time < first.time)
			{
				first = e;
			}
		}
		return first;
	}

	public static void RunNext()
	{
		scrExecuteOnCertainBeat entry = First();
		entry.Remove();
		try
		{
			scrConductor.instance.RunInBar(entry.action, entry.barStart, entry.barBpms);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void Remove()
	{
		queue.Remove(this);
		Destroy(this);
	}
}
