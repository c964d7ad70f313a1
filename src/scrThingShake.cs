using System;
using UnityEngine;

public class scrThingShake : MonoBehaviour
{
	public void activateThingJitter(int jitterCount, int jitterAmount)
	{
		throw new NotImplementedException("gap");
	}

	public void activateThingJitter(float duration, int amountX, int amountY)
	{
		throw new NotImplementedException("gap");
	}

	public void StopShake()
	{
		throw new NotImplementedException("gap");
	}
}
