/*
 * A component that tracks, through Play and Stop, whether its sprite animation is playing.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public bool playing;

	public bool stopOnLoopEnding;

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}
}
