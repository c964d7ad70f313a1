using System;
using UnityEngine;

public class RDHoodieBoyWard : MonoBehaviour
{
	public RDRoom room;

	public void SetMode(bool night)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleAllLights(bool on, bool animate)
	{
		throw new NotImplementedException("gap");
	}

	public void TurnOnLight(int index)
	{
		throw new NotImplementedException("gap");
	}
}
