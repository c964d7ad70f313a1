using System;
using UnityEngine;

public class CLSAnimation : MonoBehaviour
{
	public void Play()
	{
		throw new NotImplementedException("gap");
	}

	public void Stop()
	{
		throw new NotImplementedException("gap");
	}
}
