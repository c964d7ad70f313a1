using System;
using UnityEngine;

public class scrExecuteOnUpdate : MonoBehaviour
{
	public static scrExecuteOnUpdate Add(Action action, bool flag = false)
	{
		throw new NotImplementedException("gap");
	}
}
