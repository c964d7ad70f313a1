/*
 * Builds a 128x128 waveform texture from an audio clip. Each pixel takes one evenly spaced value
 * from the clip's interleaved sample data, and that value's absolute amplitude goes into both red
 * and alpha. When GC.levelEditor_streamMP3Loading is set, the texture is returned without any
 * pixels written and without Apply.
 */
using UnityEngine;

public static class AudioSamplesToTexture
{
	public const int textureSize = 128; // 128 * 128 = 16384
	public const int textureSamplesLength = 16384;
	
	public static Texture2D AudioClipToTexture(AudioClip clip)
	{
		Texture2D texTarget = new Texture2D(textureSize, textureSize, TextureFormat.RGBA32, false);
		if (GC.levelEditor_streamMP3Loading)
			return texTarget;
		// array of samples (0 - 1) * channel(s)
		float[] data = new float[clip.samples * clip.channels];
		clip.GetData(data, 0);
		for (int y = 0; y < textureSize; y++)
		{
			for (int x = 0; x < textureSize; x++)
			{
				// Pixel p = y*128 + x is scaled by data.Length/16384. For example, with 32768
				// values, pixel 100 reads data[200]. The largest p is 16383, which stays below
				// data.Length after flooring.
				int i = Mathf.FloorToInt((y * textureSize + x) * 1f * data.Length / (textureSamplesLength));
				float v = Mathf.Abs(data[i]);
				texTarget.SetPixel(x, y, new Color(v, 0, 0, v));
			}
		}
		texTarget.filterMode = FilterMode.Bilinear;
		texTarget.wrapMode = TextureWrapMode.Clamp;
		texTarget.name = "Waveform";
		texTarget.Apply();
		return texTarget;
	}
}
