using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager>
{
	public static AudioSource PlayExternal(AudioClip clip, double time, float volume, bool ignoreListenerPause, AudioMixerGroup mixerGroup)
	{
		throw new NotImplementedException("gap");
	}

	public AudioClip FindOrLoadAudioClip(string path)
	{
		throw new NotImplementedException("gap");
	}

	public void DestroyAllAudioSources()
	{
		throw new NotImplementedException("gap");
	}

	public void FlushData()
	{
		throw new NotImplementedException("gap");
	}
}
