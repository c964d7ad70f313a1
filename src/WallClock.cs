using System;
using UnityEngine;

public class WallClock : MonoBehaviour
{
	public void Tint(Color color)
	{
		throw new NotImplementedException("gap");
	}
}
