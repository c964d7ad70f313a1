using System;
using UnityEngine;

public class scrStutter : MonoBehaviour
{
	public void AddStutter(float beat, float sourceBeat, float length, int loops, bool flag = false, int room = 0)
	{
		throw new NotImplementedException("gap");
	}

	public void EndStutterOnBeat(float beat)
	{
		throw new NotImplementedException("gap");
	}

	public void ClearStutterCache()
	{
		throw new NotImplementedException("gap");
	}
}
