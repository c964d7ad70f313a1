/*
 * Plays clips on scheduled AudioSources parented under the singleton, and caches clips loaded from
 * Resources by path. DestroyAllAudioSources removes every source that PlayExternal made, and
 * FlushData empties the clip cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager>
{
	readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	readonly List<AudioSource> sources = new List<AudioSource>();

	public static AudioSource PlayExternal(AudioClip clip, double time, float volume, bool ignoreListenerPause, AudioMixerGroup mixerGroup, float pitch = 1f, float pan = 0f)
	{
		GameObject gameObject = new GameObject(clip != null ? clip.name : "AudioSource");
		gameObject.transform.SetParent(Instance.transform);
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.outputAudioMixerGroup = mixerGroup;
		source.pitch = pitch;
		source.panStereo = pan;
		// PlayScheduled starts playback at an absolute DSP time, not after a delay.
		source.PlayScheduled(time);
		Instance.sources.Add(source);
		return source;
	}

	public AudioClip FindOrLoadAudioClip(string path)
	{
		if (!clips.TryGetValue(path, out AudioClip clip))
		{
			clip = Resources.Load<AudioClip>(path);
			// A null load result is cached too, so a missing path is not looked up again until
			// FlushData.
			clips[path] = clip;
		}
		return clip;
	}

	public void DestroyAllAudioSources()
	{
		foreach (AudioSource source in sources)
		{
			// Sources already destroyed elsewhere compare equal to null and are skipped.
			if (source != null)
			{
				Destroy(source.gameObject);
			}
		}
		sources.Clear();
	}

	public void FlushData()
	{
		clips.Clear();
	}
}
