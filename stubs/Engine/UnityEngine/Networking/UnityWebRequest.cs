// Stand-in for UnityEngine.Networking: local files only. An audio clip gets its sample count, channels and rate from a WAV
// header (other formats load with length 0); no sample data is kept.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN,
		MPEG,
		OGGVORBIS,
		WAV
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress,
			Success,
			ConnectionError,
			ProtocolError,
			DataProcessingError
		}

		public string url;
		public Result result;
		public string error;
		internal AudioClip clip;

		/// <summary>
		/// Reads the file and finishes before returning, so result and the clip are set at once,
		/// whereas Unity's request completes on a later frame; the returned operation carries no
		/// state.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (!File.Exists(path))
			{
				result = Result.ConnectionError;
				error = "Cannot connect to destination host";
				return new UnityWebRequestAsyncOperation();
			}
			byte[] bytes = File.ReadAllBytes(path);
			int channels = 2, rate = AudioSettings.outputSampleRate, blockAlign = 0, samples = 0;
			for (int i = 12; i + 8 <= bytes.Length && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF"; i += 8 + BitConverter.ToInt32(bytes, i + 4))
			{
				string chunk = Encoding.ASCII.GetString(bytes, i, 4);
				if (chunk == "fmt ")
				{
					channels = BitConverter.ToInt16(bytes, i + 10);
					rate = BitConverter.ToInt32(bytes, i + 12);
					blockAlign = BitConverter.ToInt16(bytes, i + 20);
				}
				else if (chunk == "data" && blockAlign > 0)
					samples = BitConverter.ToInt32(bytes, i + 4) / blockAlign;
			}
			clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), samples, channels, rate, false);
			result = Result.Success;
			return new UnityWebRequestAsyncOperation();
		}

		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation
	{
	}

	public static class UnityWebRequestMultimedia
	{
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest { url = uri };
	}

	public static class DownloadHandlerAudioClip
	{
		public static AudioClip GetContent(UnityWebRequest www) => www.clip;
	}
}
