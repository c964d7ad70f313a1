using System;
using UnityEngine;

public class RDEnvironment : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	public void StartAmbiences(float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void StopAmbiences(float duration)
	{
		throw new NotImplementedException("gap");
	}
}
