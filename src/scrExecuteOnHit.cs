using System;
using UnityEngine;

public class scrExecuteOnHit : MonoBehaviour
{
	public Action action;

	public bool isActive = true;

	public static scrExecuteOnHit Add(Action action, HitType hitType = HitType.Hit, bool persistent = true, bool flag = false, int row = -1, bool flag2 = false)
	{
		throw new NotImplementedException("gap");
	}

	public static scrExecuteOnHit AddWithRow(Action<int> action, HitType hitType, bool persistent, bool flag, int row, bool flag2)
	{
		throw new NotImplementedException("gap");
	}

	public static void Clear(bool all)
	{
		throw new NotImplementedException("gap");
	}
}
