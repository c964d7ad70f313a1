/*
 * Runs an action every frame from a component added to the conductor's GameObject, in Update, or
 * in LateUpdate when the flag is set; exactly one of the two calls it each frame.
 */
using System;
using UnityEngine;

public class scrExecuteOnUpdate : MonoBehaviour
{
	public Action action;

	public bool onLateUpdate;

	public static scrExecuteOnUpdate Add(Action action, bool flag = false)
	{
		scrExecuteOnUpdate entry = scrConductor.instance.gameObject.AddComponent<scrExecuteOnUpdate>();
		entry.action = action;
		entry.onLateUpdate = flag;
		return entry;
	}

	private void Update()
	{
		if (!onLateUpdate)
		{
			action();
		}
	}

	private void LateUpdate()
	{
		if (onLateUpdate)
		{
			action();
		}
	}
}
