/*
 * Each tracker is a component on the conductor's GameObject. Every frame it measures the current
 * song's loudness from 256 samples and passes the value lerped between volMin and volMax to a
 * setter. CreateAlphaTracker feeds that value into a colour's alpha only, reading the colour fresh
 * each time. Delete stops the updates at once and destroys the component after a delay.
 */
using System;
using UnityEngine;

/// <summary>
/// Follows the loudness of the song playing (0 to 1) mapped between volMin and volMax.
/// </summary>
public class scrVolumeTracker : MonoBehaviour
{
	public delegate void RDSetter<T>(T value);

	public bool isActive = true;

	public float volMin;

	public float volMax;

	private Action<float> apply;

	public static scrVolumeTracker Add(RDSetter<float> setter, float volMin, float volMax)
	{
		scrVolumeTracker tracker = scrConductor.instance.gameObject.AddComponent<scrVolumeTracker>();
		tracker.volMin = volMin;
		tracker.volMax = volMax;
		// Wraps the setter so Update can call it as a plain Action<float>.
		tracker.apply = v => setter(v);
		return tracker;
	}

	public static scrVolumeTracker CreateAlphaTracker(Func<Color> getVolume, RDSetter<Color> setVolume, float volMin, float volMax, float startingAlpha)
	{
		Color color = getVolume();
		// The starting alpha is applied straight away, before the first Update overwrites it.
		color.a = startingAlpha;
		setVolume(color);
		return Add(a =>
		{
			Color c = getVolume();
			c.a = a;
			setVolume(c);
		}, volMin, volMax);
	}

	private void Update()
	{
		if (isActive)
		{
			// Mathf.Lerp clamps its t, and Loudness already stays between 0 and 1, so the value
			// stays between volMin and volMax.
			apply(Mathf.Lerp(volMin, volMax, Loudness()));
		}
	}

	private static float Loudness()
	{
		AudioSource song = scrConductor.instance.currentSong;
		if (song == null || song.clip == null || !song.isPlaying)
		{
			return 0f;
		}
		float[] samples = new float[256];
		// Reads 256 samples of the clip from the current playback position, then takes their root
		// mean square.
		song.clip.GetData(samples, song.timeSamples);
		float sum = 0f;
		foreach (float s in samples)
		{
			sum += s * s;
		}
		// For example, a root mean square of 0.1 gives 0.4, and anything at 0.25 or above clips to
		// 1.
		return Mathf.Clamp01(Mathf.Sqrt(sum / samples.Length) * 4f);
	}

	public void Delete(float fadeDuration = 0f)
	{
		// Updates stop at once, while the component itself goes after fadeDuration seconds.
		isActive = false;
		Destroy(this, fadeDuration);
	}
}
