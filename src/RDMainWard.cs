using System;
using UnityEngine;

public class RDMainWard : RDEnvironment
{
	public GameObject leftEnd;

	public GameObject rightEnd;

	public GameObject seamlessExtra;

	public GameObject sleepingPaige;

	public Transform objectsContainer;

	public tk2dSprite[] vendingMachineSprites;

	public float scrollSpeed;

	public float scrollOffsetX;

	public int scrollRoom;

	public void SetNightMode(bool night)
	{
		throw new NotImplementedException("gap");
	}

	public void SetOfficeDoorOpened(bool open)
	{
		throw new NotImplementedException("gap");
	}

	public void ShowVendingMachine(bool show)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleSeamless(bool seamless)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleTVs(bool enabled)
	{
		throw new NotImplementedException("gap");
	}
}
