using System;
using UnityEngine;

public class RDAbandonedWard : MonoBehaviour
{
	public void SetDoorOpened(bool open)
	{
		throw new NotImplementedException("gap");
	}

	public void SetElevatorOpened(bool open)
	{
		throw new NotImplementedException("gap");
	}
}
