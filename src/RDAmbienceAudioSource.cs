/*
 * Plays a 3D ambience clip when the level-select or game listener comes within maxDistance on the
 * plane, and pauses it when the listener leaves that range. Update watches the distance and calls
 * Play or Pause, and Play dispatches on mode. SimpleLoop resumes a loop at a random offset, while
 * DynamicShots and OnAnimation run coroutines that play one clip and then re-arm themselves.
 * FadeOut sets isStopped, so the next Play fades in instead of snapping to the volume.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RDAmbienceAudioSource : RDBase
{
	/// <summary>
	/// Runtime-only. It is reset to the default after each fade-in, so a caller can set it for just
	/// the next resume after FadeOut.
	/// </summary>
	[System.NonSerialized]
	public float fadeInDuration = defaultFadeInDuration;
	[Header("Design Space")]
	public List<AudioClip> sounds = new List<AudioClip>();
	[Range(0.0f, 1.0f)]
	public float volume;
	[Range(22, 1416), Tooltip("176 is enough to span a whole screen. 264 lets you hear it from half a screen width offscreen.")]
	public float minDistance;
	[Range(22, 1416), Tooltip("176 is enough to span a whole screen. 264 lets you hear it from half a screen width offscreen.")]
	public float maxDistance;
	[Range(0, 180), Tooltip("Stereo width depending on distance. 180 is full stereo, 0 is mono.")]
	public float spread;
	[Tooltip("Don't play sounds when in cutscenes or post-level dialogue.")]
	public bool disableInCutscenes;
	[Tooltip(
		"SimpleLoop: Loop the same sound without end.\n\n" +
		"DynamicShots: Randomly play a sound from the pool once in a while.\n\n" +
		"OnAnimation: Drag an animated object into the slot below and fill in the correct frame number for syncing to picture.")]
	public AmbienceMode mode;
	[Range(1, 60), Tooltip("Only used in DynamicShots mode.")]
	public float minInterval;
	[Range(1, 60), Tooltip("Only used in DynamicShots mode.")]
	public float maxInterval;
	[Tooltip("Only used in OnAnimation mode.")]
	public tk2dSpriteAnimator animator;
	[Tooltip("Only used in OnAnimation mode.")]
	public int onFrame;
	[Header("Prefab References")]
	public AudioSource amb;
	public TextMesh debugText;
	public SpriteRenderer debugIcon;
	public SpriteRenderer debugMinCircle;
	public SpriteRenderer debugMaxCircle;
	public Sprite activeSpeaker;
	public Sprite inactiveSpeaker;

	/// <summary>
	/// The debug circle sprite spans this many units at scale 1.
	/// </summary>
	private const int debugCircleDiameter = 176 * 2;
	private const float defaultFadeInDuration = 0.2f;
	private bool inRange;
	private bool isStopped;
	private float listenerPositionZ;
	private int previousClipIndex;
	private UnityEngine.AudioListener listener;
	private bool inScnGame;
	private float planeDistanceToListener => (listener.transform.position.WithZ(0f) - transform.position).magnitude;

	private void Awake()
	{
		amb.volume = 0;
		amb.spread = spread;
		// If no clip is assigned, sounds must have at least one entry.
		if (amb.clip == null)
		{
			amb.clip = sounds[0];
		}

		// Only SimpleLoop loops. The other modes play each clip once and then pick again.
		amb.loop = mode == AmbienceMode.SimpleLoop;

		if (mode == AmbienceMode.OnAnimation && animator == null)
		{
			RDBaseDllDummy.printesw("ambience source " + name + " is controlled by animation, but missing reference to an animator!!!");
			gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		if (scnLevelSelect.instance)
		{
			listener = scnLevelSelect.instance.listener;
			inScnGame = false;
		}
		else if (scnGame.instance)
		{
			listener = scnGame.instance.listener;
			inScnGame = true;
		}
		else
		{
			printe("listener is null");
			return;
		}
		listenerPositionZ = listener.transform.position.z;
		// The plane radius is turned into a 3D distance that includes the listener's depth, so the
		// audible radius on screen matches minDistance. For example, 176 with a listener z of 132
		// gives sqrt(30976 + 17424) = 220.
		amb.minDistance = Mathf.Sqrt(minDistance * minDistance + listenerPositionZ * listenerPositionZ);
		amb.maxDistance = Mathf.Sqrt(maxDistance * maxDistance + listenerPositionZ * listenerPositionZ);
	}

	public void Restart()
	{
		inRange = false;
	}

	void Update()
	{
		// Kill audio if object is active in cutscenes.
		if (disableInCutscenes)
		{
			// In the game scene the whole update is skipped, so range checks and playback never
			// begin there.
			if (inScnGame)
			{
				return;
			}
			else
			{
				if (scnLevelSelect.instance.ink.isPlaying)
				{
					return;
				}
			}
		}

		// Range check
		if (!inRange)
		{
			// Play runs once when the listener enters range, and Pause runs once when it leaves.
			// Out of range, the method returns early.
			if (planeDistanceToListener <= maxDistance)
			{
				inRange = true;
				Play();
			}
			else
			{
				return;
			}
		}
		if (inRange && planeDistanceToListener > maxDistance)
		{
			inRange = false;
			Pause();
		}

		// Update parameters
		amb.spread = spread;
		amb.minDistance = Mathf.Sqrt(minDistance * minDistance + listenerPositionZ * listenerPositionZ);
		amb.maxDistance = Mathf.Sqrt(maxDistance * maxDistance + listenerPositionZ * listenerPositionZ);
		// Currently, update only happens when within range, otherwise you can't adjust parameters to make this object in range.
	}

	void LateUpdate()
	{
		// Debug visualization
		if (debugSettings.DebugAmbience)
		{
			debugIcon.sprite = amb.isPlaying ? activeSpeaker : inactiveSpeaker;
			// For example, a maxDistance of 264 gives a scale of 528 / 352 = 1.5.
			debugMaxCircle.transform.ScaleX(2 * maxDistance / debugCircleDiameter);
			debugText.text = string.Format("{0:0.0} - {1:0.0}\n{2:0.0}", minDistance, maxDistance, planeDistanceToListener);

			if (inRange)
			{
				debugMinCircle.gameObject.SetActive(true);
				debugMinCircle.transform.ScaleX(2 * minDistance / debugCircleDiameter);
			}
			else
			{
				debugMinCircle.gameObject.SetActive(false);
			}
		}
	}

	void Play() // Also unpauses.
	{
		// Old tweens and shot coroutines are cleared first, so re-entering range never leaves two
		// playback chains running.
		amb.DOKill();
		StopAllCoroutines();
		// This is true only after FadeOut, so a fade-in happens only when resuming from a stop.
		if (isStopped)
		{
			amb.DOFade(volume, fadeInDuration);
			isStopped = false;
			fadeInDuration = defaultFadeInDuration;
		}
		else
		{
			amb.volume = volume; // Fades take priority over static volumes.
		}

		switch (mode)
		{
			case AmbienceMode.SimpleLoop:
				PrepareSimpleLoop();
				amb.UnPause();
				break;
			case AmbienceMode.DynamicShots:
				PrepareDynamicShot();
				break;
			case AmbienceMode.OnAnimation:
				PrepareOnAnimationSound();
				break;
		}
	}

	void Pause()
	{
		amb.DOKill();
		amb.Pause();
		StopAllCoroutines();
	}

	public void FadeOut(float duration = 1f)
	{
		// When the source is out of range it is already paused, so it stops at once without a
		// tween.
		if (isStopped) return;

		amb.DOKill();

		if (inRange)
		{
			StopAllCoroutines();
			amb.DOFade(0f, duration).OnComplete(() => amb.Stop());
		}
		else amb.Stop();

		isStopped = true;
	}

	void PrepareSimpleLoop()
	{
		// Choose a random time on the clip and pause it.
		amb.timeSamples = RXRandom.Range(0, amb.clip.samples);
		// Play followed by Pause applies the random seek. The UnPause call in Play then resumes
		// from that point.
		amb.Play();
		amb.Pause();

		// Then unpause it when in range. This creates a "it's-been-playing-ever-since" effect.
	}

	void PrepareDynamicShot()
	{
		LoadRandomClip();
		float interval = RXRandom.Range(minInterval, maxInterval);
		// The coroutine is started by name and is ended by StopAllCoroutines in Pause, Play and
		// FadeOut.
		StartCoroutine(nameof(WaitToPlayShotCo), interval);
	}

	IEnumerator WaitToPlayShotCo(float interval)
	{
		yield return new WaitForSeconds(interval);
		amb.Play();
		yield return new WaitUntil(() => !amb.isPlaying); // If UnPause() is forced somehow in between that kills this coro, then we get a chain reaction (if we use coroutine for waiting).
		// Re-entering PrepareDynamicShot picks a new clip and interval, so shots repeat until the
		// coroutines are stopped.
		PrepareDynamicShot();
	}

	void PrepareOnAnimationSound()
	{
		LoadRandomClip();
		StartCoroutine(nameof(WaitForAnimationCo));
	}

	IEnumerator WaitForAnimationCo()
	{
		yield return new WaitUntil(() => animator.CurrentFrame == onFrame);
		amb.Play();
		yield return new WaitUntil(() => !amb.isPlaying); // If UnPause() is forced somehow in between that kills this coro, then we get a chain reaction (if we use coroutine for waiting).
		PrepareOnAnimationSound();
	}

	void LoadRandomClip()
	{
		// With one sound the assigned clip is kept. With more, the loop retries until the index
		// differs from the previous pick.
		if (sounds.Count > 1)
		{
			int index = RXRandom.Int(sounds.Count);
			while (index == previousClipIndex) index = RXRandom.Int(sounds.Count); // Guarantee it will not be played twice in a row.
			amb.clip = sounds[index];
			previousClipIndex = index; // Keep track.
		}
	}

	public enum AmbienceMode
	{
		SimpleLoop,
		DynamicShots,
		OnAnimation
	}
}
