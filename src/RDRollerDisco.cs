using System;
using UnityEngine;

public class RDRollerDisco : MonoBehaviour
{
	public float scrollSpeed;

	public float xOffset;

	public void SetNightMode(bool night)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdatePosition()
	{
		throw new NotImplementedException("gap");
	}
}
