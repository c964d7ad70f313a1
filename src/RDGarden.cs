/*
 * Garden environment whose only own behaviour is switching its night layer on or off.
 */
using UnityEngine;

public class RDGarden : RDEnvironment
{
	public GameObject night;

	public void SetNightMode(bool night)
	{
		this.night.SetActive(night);
	}
}
