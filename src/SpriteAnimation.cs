using System;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public bool playing;

	public bool stopOnLoopEnding;

	public void Play()
	{
		throw new NotImplementedException("gap");
	}

	public void Stop()
	{
		throw new NotImplementedException("gap");
	}
}
