/*
 * Tracks a playing flag that Play sets and Stop clears.
 */
using UnityEngine;

public class CLSAnimation : MonoBehaviour
{
	public bool playing;

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}
}
