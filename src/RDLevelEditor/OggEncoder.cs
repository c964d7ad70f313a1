using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace RDLevelEditor
{
	public class OggEncoder : MonoBehaviour
	{
		public IEnumerator EncodeToOgg(AudioClip clip, float start, float length, Action<float> onProgress, Action<float, MemoryStream> onDone)
		{
			throw new NotImplementedException("gap");
		}
	}
}
