/*
 * Base for scene environments that can fade in or fade out every ambience audio source among its
 * children. Start is empty and virtual so subclasses can override it.
 */
using UnityEngine;

public class RDEnvironment : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	public void StartAmbiences(float duration)
	{
		foreach (RDAmbienceAudioSource ambience in GetComponentsInChildren<RDAmbienceAudioSource>())
		{
			// Every child ambience gets the same fade-in duration and then restarts.
			ambience.fadeInDuration = duration;
			ambience.Restart();
		}
	}

	public void StopAmbiences(float duration)
	{
		foreach (RDAmbienceAudioSource ambience in GetComponentsInChildren<RDAmbienceAudioSource>())
		{
			ambience.FadeOut(duration);
		}
	}
}
