/*
 * Repeats an action every intervalBeats by chaining one-shot scrExecuteOnCertainBeat entries. Add
 * schedules the first Tick, and each Tick schedules the next one before running the action. Remove
 * and Clear cancel the pending entry and destroy the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class scrExecuteOnPeriodicBeat : MonoBehaviour
{
	private static readonly List<scrExecuteOnPeriodicBeat> all = new List<scrExecuteOnPeriodicBeat>();

	public Action action;

	public float intervalBeats;

	private scrExecuteOnCertainBeat next;

	/// <summary>
	/// Runs the action from startBeat of the bar being prepared, then every intervalBeats at the tempo in force.
	/// </summary>
	public static scrExecuteOnPeriodicBeat Add(Action action, float intervalBeats, float startBeat)
	{
		scrExecuteOnPeriodicBeat entry = scrConductor.instance.gameObject.AddComponent<scrExecuteOnPeriodicBeat>();
		entry.action = action;
		// The interval is clamped to 0.001 beats so that zero or negative values cannot reschedule
		// on the same beat forever.
		entry.intervalBeats = Mathf.Max(intervalBeats, 0.001f);
		entry.next = scrExecuteOnCertainBeat.Add(entry.Tick, Mathf.Max(startBeat, 0f));
		all.Add(entry);
		return entry;
	}

	private void Tick()
	{
		scrConductor conductor = scrConductor.instance;
		// The next tick is scheduled before the action runs, so an action that calls Remove also
		// cancels the tick just scheduled. The next beat is the previous tick's time, taken
		// relative to the start of the next bar and converted to beats, plus the interval.
		next = scrExecuteOnCertainBeat.Add(Tick, conductor.TimeToBeatRefreshOnBar(next.time - conductor.startOfNextBarRefreshOnlyOnBar) + intervalBeats, onBar: true);
		action();
	}

	public static void Clear()
	{
		foreach (scrExecuteOnPeriodicBeat entry in all.ToArray())
		{
			entry.Remove();
		}
	}

	public void Remove()
	{
		all.Remove(this);
		// Unity's null check catches a component that is already destroyed, so Clear can run on
		// stale entries without touching them twice.
		if (this == null)
		{
			return;
		}
		next.Remove();
		Destroy(this);
	}
}
