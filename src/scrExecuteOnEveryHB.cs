/*
 * Holds actions run on each heartbeat: Add attaches an entry to the conductor's object and lists
 * it, and Run invokes the active entries for a room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class scrExecuteOnEveryHB : MonoBehaviour
{
	private static readonly List<scrExecuteOnEveryHB> all = new List<scrExecuteOnEveryHB>();

	public Action action;

	public int room;

	public bool isActive = true;

	public static scrExecuteOnEveryHB Add(Action action, int room)
	{
		scrExecuteOnEveryHB entry = scrConductor.instance.gameObject.AddComponent<scrExecuteOnEveryHB>();
		entry.action = action;
		entry.room = room;
		all.Add(entry);
		return entry;
	}

	/// <summary>
	/// Runs the active entries on a heartbeat in a room (room -1 takes every room).
	/// </summary>
	public static void Run(int room)
	{
		// Destroyed entries compare equal to null in Unity, so they are dropped before running.
		all.RemoveAll(e => e == null);
		// Loops over a copy, so an action that adds an entry cannot break the loop; the new entry
		// first runs on the next heartbeat.
		foreach (scrExecuteOnEveryHB entry in all.ToArray())
		{
			// An entry whose room is -1 runs on every room's heartbeat.
			if (entry.isActive && (entry.room == -1 || entry.room == room))
			{
				entry.action?.Invoke();
			}
		}
	}
}
