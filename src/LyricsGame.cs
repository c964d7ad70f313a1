/*
 * LoadLinesAndTimes splits the text on newlines and resets the cursor. AdvanceText then moves the
 * cursor forward and shows the line, or, past the end, fades the text out and optionally destroys
 * the object. Each call that changes the text first kills running tweens on it, so a pending
 * fade's completion cannot later blank a newer line.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text shown one line at a time: each advance shows the next line, the advance after the last fades it out.
/// </summary>
public class LyricsGame : MonoBehaviour
{
	public Text textDisplay;
	public float fadeTime;
	public Color baseColor;
	public Color outlineColor;
	public bool dontDestroyOnComplete;
	public bool manualAdvance;
	public bool suddenDisappearance;

	string[] lines = Array.Empty<string>();
	int line = -1;

	public static string[] SplitLyricsLines(string text, bool removeTags)
	{
		string[] lines = text.Split('\n');
		// Removes anything between angle brackets, such as rich-text tags: "<b>hi</b>" becomes
		// "hi".
		return removeTags ? lines.Select(l => Regex.Replace(l, "<[^>]*>", "")).ToArray() : lines;
	}

	public void Setup(string filename, bool multilineMode, float offset)
	{
	}

	public void LoadLinesAndTimes(string text, float[] times)
	{
		lines = SplitLyricsLines(text, false);
		line = -1;
		textDisplay.text = "";
	}

	public void SetupFollowCam(int roomIndex)
	{
		transform.SetParent(scnGame.instance.rooms[roomIndex].camera.transform, false);
	}

	public void AdvanceText(float? duration = null)
	{
		line++;
		textDisplay.DOKill();
		if (line < lines.Length)
		{
			textDisplay.text = lines[line];
			// Restores full colour, undoing any alpha left by an earlier fade.
			textDisplay.color = baseColor;
			return;
		}
		// suddenDisappearance overrides both the given duration and fadeTime; with duration null
		// and fadeTime 0.5 the fade takes 0.5 s.
		float time = suddenDisappearance ? 0f : duration ?? fadeTime;
		textDisplay.DOFade(0f, time).OnComplete(() =>
		{
			textDisplay.text = "";
			if (!dontDestroyOnComplete)
			{
				Destroy(gameObject);
			}
		});
	}

	public void Fade(float alpha, float duration)
	{
		textDisplay.DOKill();
		textDisplay.DOFade(alpha, duration);
	}

	public void Reset()
	{
		textDisplay.DOKill();
		line = -1;
		textDisplay.text = "";
		textDisplay.color = baseColor;
	}
}
