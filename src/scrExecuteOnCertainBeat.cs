using System;
using RDLevelEditor;
using UnityEngine;

public class scrExecuteOnCertainBeat : MonoBehaviour
{
	public static scrExecuteOnCertainBeat Add(Action action, float beat, string group = null, bool flag = false, bool onBar = false, LevelEventType eventType = LevelEventType.None)
	{
		throw new NotImplementedException("gap");
	}

	public void Remove()
	{
		throw new NotImplementedException("gap");
	}
}
