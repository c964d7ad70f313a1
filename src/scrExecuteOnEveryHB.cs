using System;
using UnityEngine;

public class scrExecuteOnEveryHB : MonoBehaviour
{
	public Action action;

	public bool isActive = true;

	public static scrExecuteOnEveryHB Add(Action action, int room)
	{
		throw new NotImplementedException("gap");
	}
}
