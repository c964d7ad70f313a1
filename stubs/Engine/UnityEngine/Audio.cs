// Stand-in for UnityEngine.AudioSource, AudioClip, AudioSettings and AudioListener: silent, with play positions following the simulated clock; each play is logged and recorded in AudioSource.played.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public float spread;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public int priority = 128;
		public bool loop;
		public bool mute;
		public AudioMixerGroup outputAudioMixerGroup;
		bool playing;
		bool paused;
		double startDsp;
		double endDsp = double.MaxValue;
		float offset;

		public static readonly List<AudioSource> played = new List<AudioSource>();
		public double scheduledTime => startDsp;

		static double Now => AudioSettings.dspTime;
		float Length => clip != null ? clip.length : 0f;
		float Position => !playing || paused || Now < startDsp ? offset : offset + (float)(Now - startDsp) * pitch;

		public bool isPlaying => playing && !paused && Now < endDsp && (loop ? Length > 0f : Position < Length);

		public float time
		{
			get
			{
				float p = Position, length = Length;
				return length <= 0f ? 0f : loop ? p % length : p < length ? p : 0f;
			}
			set
			{
				offset = value;
				if (Now > startDsp)
					startDsp = Now;
			}
		}

		public int timeSamples
		{
			get => (int)(time * (clip != null ? clip.frequency : AudioSettings.outputSampleRate));
			set => time = value / (float)(clip != null ? clip.frequency : AudioSettings.outputSampleRate);
		}

		void Begin(double at)
		{
			if (playing && !paused)
				offset = 0f;
			playing = true;
			paused = false;
			startDsp = at;
			endDsp = double.MaxValue;
			played.Add(this);
			Debug.Log(FormattableString.Invariant($"Audio: {(clip != null ? clip.name : name)} at {at:0.###} s, volume {volume:0.##}, pitch {pitch:0.##}, pan {panStereo:0.##}{(outputAudioMixerGroup != null ? ", group " + outputAudioMixerGroup.name : "")}"));
		}

		public void Play() => Begin(Now);
		public void PlayDelayed(float delay) => Begin(Now + delay);
		public void PlayScheduled(double time) => Begin(time);
		public void SetScheduledEndTime(double time) => endDsp = time;

		/// <summary>
		/// Empty: the clip is neither logged nor added to played, while Unity plays it once
		/// alongside whatever the source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			offset = 0f;
		}

		public void Pause()
		{
			if (playing && !paused)
			{
				offset = Position;
				paused = true;
			}
		}

		public void UnPause()
		{
			if (paused)
			{
				paused = false;
				startDsp = Now;
			}
		}
	}

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? samples / (float)frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}

		float[] sampleData;

		public bool SetData(float[] data, int offsetSamples)
		{
			sampleData ??= new float[samples * channels];
			Array.Copy(data, 0, sampleData, offsetSamples * channels, Math.Min(data.Length, sampleData.Length - offsetSamples * channels));
			return true;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Clear(data);
			if (sampleData != null)
				Array.Copy(sampleData, offsetSamples * channels, data, 0, Math.Min(data.Length, sampleData.Length - offsetSamples * channels));
			return true;
		}
	}

	public static class AudioSettings
	{
		public static double dspTime => Time.unscaledClock;
		/// <summary>
		/// Fixed at 44100 here; Unity reports the output device's rate.
		/// </summary>
		public static int outputSampleRate => 44100;
	}

	public class AudioListener : Behaviour
	{
		/// <summary>
		/// Sources ignore this flag here; in Unity setting it pauses the audio system.
		/// </summary>
		public static bool pause;
	}
}
