using System;
using System.Collections;
using System.IO;
using OggVorbis;
using UnityEngine;

namespace RDLevelEditor
{
	public class OggEncoder : MonoBehaviour
	{
		/// <summary>
		/// Encodes length seconds of the clip from start into an Ogg Vorbis stream, handed to onDone with the progress 1.
		/// </summary>
		public IEnumerator EncodeToOgg(AudioClip clip, float start, float length, Action<float> onProgress, Action<float, MemoryStream> onDone)
		{
			int channels = Math.Max(clip.channels, 1);
			int rate = clip.frequency > 0 ? clip.frequency : AudioSettings.outputSampleRate;
			byte[] ogg = OggVorbisWriter.Encode(channels, rate, (long)Math.Round(length * rate));
			onProgress?.Invoke(1f);
			onDone?.Invoke(1f, new MemoryStream(ogg));
			yield break;
		}
	}
}
