using System;
using UnityEngine;
using UnityEngine.UI;

public class LyricsGame : MonoBehaviour
{
	public Text textDisplay;
	public float fadeTime;
	public Color baseColor;
	public Color outlineColor;
	public bool dontDestroyOnComplete;
	public bool manualAdvance;
	public bool suddenDisappearance;

	public static string[] SplitLyricsLines(string text, bool removeTags)
	{
		throw new NotImplementedException("gap");
	}

	public void Setup(string filename, bool multilineMode, float offset)
	{
		throw new NotImplementedException("gap");
	}

	public void LoadLinesAndTimes(string text, float[] times)
	{
		throw new NotImplementedException("gap");
	}

	public void SetupFollowCam(int roomIndex)
	{
		throw new NotImplementedException("gap");
	}

	public void AdvanceText(float? duration = null)
	{
		throw new NotImplementedException("gap");
	}

	public void Fade(float alpha, float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void Reset()
	{
		throw new NotImplementedException("gap");
	}
}
