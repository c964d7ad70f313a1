using System;
using UnityEngine;

public class scrExecuteOnPeriodicBeat : MonoBehaviour
{
	public static scrExecuteOnPeriodicBeat Add(Action action, float intervalBeats, float startBeat)
	{
		throw new NotImplementedException("gap");
	}

	public static void Clear()
	{
		throw new NotImplementedException("gap");
	}

	public void Remove()
	{
		throw new NotImplementedException("gap");
	}
}
