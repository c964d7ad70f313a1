using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class scrConductor : MonoBehaviour
{
	public static scrConductor instance;

	public static float GlobalSongVolume = 1f;

	public int barNumber;

	public int barNumberToGo;

	public int barNumberUpdateOnBar;

	public int lastBarScrubbed;

	public int lastOnBeatFrame;

	public int crotchetsPerBar = 8;

	public float bpm;

	public float crotchet;

	public float unscaledCrotchet;

	public float currentBeat;

	public float mainVolume = 1f;

	public float visualBeatLengthMultiplier = 1f;

	public double visualPos;

	public double startOfNextBar;

	public double startOfNextBarRefreshOnlyOnBar;

	public bool isScrubbing;

	public bool isScrubbingRefreshOnBar;

	public bool runningScrubToNextBar;

	public bool oneSongAtATime;

	public AudioSource currentSong;

	public AudioSource previousSong;

	public Dictionary<string, SongOffset> externalSoundData;

	public static void LoadSavedAudioSettings()
	{
		throw new NotImplementedException("gap");
	}

	public static AudioSource PlayImmediately(string sound, float volume = 1f, AudioMixerGroup mixerGroup = null, float pitch = 1f, float pan = 0f, bool flag = false, bool flag2 = false, bool flag3 = false)
	{
		throw new NotImplementedException("gap");
	}

	public static AudioSource PlayImmediatelyIgnoringTimeScale(string sound, float volume, AudioMixerGroup mixerGroup, float pitch = 1f, float pan = 0f)
	{
		throw new NotImplementedException("gap");
	}

	public static AudioSource PlayImmediatelyLevelEditor(string sound, AudioMixerGroup mixerGroup, float volume, float pitch)
	{
		throw new NotImplementedException("gap");
	}

	public static void PlayFeedback(GameSoundType soundType, float volume, AudioMixerGroup mixerGroup)
	{
		throw new NotImplementedException("gap");
	}

	public AudioSource PlayBeat(string sound, float time, float volume = 1f, AudioMixerGroup instrument = null, float minPitch = 1f, float maxPitch = 1f, float pan = 0f, float offset = 0f, bool flag = false, bool flag2 = false)
	{
		throw new NotImplementedException("gap");
	}

	public AudioSource PlayBeatInCrotchets(string sound, float beat, float volume = 1f, AudioMixerGroup group = null, float pitch = 1f, float pan = 0f)
	{
		throw new NotImplementedException("gap");
	}

	public AudioSource PlaySong(string song, AudioMixerGroup group, float pitch = 1f, float pan = 0f, bool loop = false, float volume = 1f)
	{
		throw new NotImplementedException("gap");
	}

	public void PlayNoSong()
	{
		throw new NotImplementedException("gap");
	}

	public void StopSong(float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void FadeSong(float volume, float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void SetBPM(float newBpm, bool flag = false)
	{
		throw new NotImplementedException("gap");
	}

	public void AddBPMChange(float beat, float newBpm)
	{
		throw new NotImplementedException("gap");
	}

	public void SetPlayStyle(PlayStyleChange playStyle, bool flag = false)
	{
		throw new NotImplementedException("gap");
	}

	public void Freeze(PlayStyleChange playStyle)
	{
		throw new NotImplementedException("gap");
	}

	public float BeatToTime(float beat, bool flag = true)
	{
		throw new NotImplementedException("gap");
	}

	public float TimeToBeatRefreshOnBar(double time)
	{
		throw new NotImplementedException("gap");
	}

	public float DurationBeatsToTime(float durationBeats)
	{
		throw new NotImplementedException("gap");
	}

	public float DurationBeatsToTime(float startBeat, float durationBeats, bool flag = true)
	{
		throw new NotImplementedException("gap");
	}
}
