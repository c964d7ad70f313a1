using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowChoreographer : MonoBehaviour
{
	public static UnityPlayerWindow playerWindow;

	public List<WindowDancer> dancers = new List<WindowDancer>();

	public int[] zOrder;

	public int GetWindowScaleForDancing()
	{
		throw new NotImplementedException("gap");
	}

	public void Cancel()
	{
		throw new NotImplementedException("gap");
	}

	public void SetWindowContentToRoom(int window, int room)
	{
		throw new NotImplementedException("gap");
	}
}
