using System;
using UnityEngine;

public class HeartMonitorGuest : MonoBehaviour
{
	public void Setup(GuestData guest)
	{
		throw new NotImplementedException("gap");
	}
}
