using System;
using UnityEngine;

public class scrCareLessParticles : MonoBehaviour
{
	public Transform spiralTrans;

	public ParticleSystem[] spiralSystems;

	public void ToggleAllSystemsActive(bool active)
	{
		throw new NotImplementedException("gap");
	}
}
