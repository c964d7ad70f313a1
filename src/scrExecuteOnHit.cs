/*
 * Keeps a static registry of hit callbacks. Each one is a component on the conductor's GameObject,
 * and Run fires it when a judged hit of a matching type lands on a matching row. scrPlayerbox
 * calls Run after every judgement and miss. Entries that are not persistent are removed and
 * destroyed after they fire once. Clear drops the entries that are not persistent, or every entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class scrExecuteOnHit : MonoBehaviour
{
	/// <summary>
	/// The list is static, so it outlives any one component. Destroyed entries compare equal to
	/// null under Unity's equality, which is why Run prunes them first.
	/// </summary>
	private static readonly List<scrExecuteOnHit> all = new List<scrExecuteOnHit>();

	public Action action;

	public Action<int> actionWithRow;

	public HitType hitType;

	public bool persistent;

	public int row;

	public bool isActive = true;

	public static scrExecuteOnHit Add(Action action, HitType hitType = HitType.Hit, bool persistent = true, bool flag = false, int row = -1, bool flag2 = false)
	{
		scrExecuteOnHit entry = scrConductor.instance.gameObject.AddComponent<scrExecuteOnHit>();
		entry.action = action;
		entry.hitType = hitType;
		entry.persistent = persistent;
		entry.row = row;
		all.Add(entry);
		return entry;
	}

	public static scrExecuteOnHit AddWithRow(Action<int> action, HitType hitType, bool persistent, bool flag, int row, bool flag2)
	{
		// The action is null here, so only actionWithRow fires for this entry.
		scrExecuteOnHit entry = Add(null, hitType, persistent, flag, row, flag2);
		entry.actionWithRow = action;
		return entry;
	}

	/// <summary>
	/// Runs the active entries for a hit of this type on this row (AnyMiss takes every kind of miss; row -1 takes every row).
	/// </summary>
	public static void Run(HitType hitType, int row)
	{
		all.RemoveAll(e => e == null);
		bool miss = hitType == HitType.Miss || hitType == HitType.JustMiss || hitType == HitType.BigMiss || hitType == HitType.MissCompletely;
		// Iterates over a copy, so removing one-shot entries, or callbacks adding new ones, does
		// not break the loop.
		foreach (scrExecuteOnHit entry in all.ToArray())
		{
			// For example, an AnyMiss entry on row -1 fires for Run(BigMiss, 2). A Hit entry fires
			// only for exactly HitType.Hit.
			if (entry.isActive && (entry.hitType == hitType || entry.hitType == HitType.AnyMiss && miss) && (entry.row == -1 || entry.row == row))
			{
				entry.action?.Invoke();
				// If both delegates are set, both run, the plain action first.
				entry.actionWithRow?.Invoke(row);
				if (!entry.persistent)
				{
					all.Remove(entry);
					Destroy(entry);
				}
			}
		}
	}

	public static void Clear(bool all)
	{
		// The parameter `all` hides the static list, hence the qualified name.
		foreach (scrExecuteOnHit entry in scrExecuteOnHit.all.ToArray())
		{
			if (all || !entry.persistent)
			{
				scrExecuteOnHit.all.Remove(entry);
				Destroy(entry);
			}
		}
	}
}
