/*
 * Drives a row of bars that each react to one tap and, after the last tap, checks whether the taps
 * were evenly spaced. PreInitializeBars links each bar to this manager and numbers it, and
 * InitializeBars sets the bars up; Start runs this unless it was already done. Tap uses the bars
 * in order through tapCount. Only the final tap runs the rhythm check, which either starts the
 * desktop's login animation or calls Restart to clear the count and return the bars to their
 * default look.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The login tap screen: each tap drops the next bar; once every bar is down, even gaps between the taps log in.
/// </summary>
public class TempresManager : MonoBehaviour
{
	public Bar[] bars;

	public float barSpacing;

	public Vector2 startSize;

	public float startScaleTime;

	public AnimationCurve startScaleEase;

	public Color defaultColor;

	public AnimationCurve changeColorEase;

	public Color tappedColor = Color.white;

	/// <summary>
	/// A fraction of the mean gap that each gap may differ by.
	/// </summary>
	public float rhythmTolerance = 0.25f;

	public scnIanDesktop ianDesktop;

	public bool enableInput;

	public bool freeplay;

	public bool initalized;

	int tapCount;

	void Start()
	{
		if (!initalized)
		{
			InitializeBars();
		}
	}

	public void PreInitializeBars()
	{
		for (int i = 0; i < bars.Length; i++)
		{
			bars[i].manager = this;
			bars[i].index = i;
			bars[i].PreInitialize();
		}
	}

	public void InitializeBars()
	{
		if (!initalized)
		{
			PreInitializeBars();
		}
		foreach (Bar bar in bars)
		{
			bar.Initialize();
		}
		initalized = true;
	}

	public void Restart()
	{
		tapCount = 0;
		foreach (Bar bar in bars)
		{
			bar.CancelAnimations();
			bar.SetColor(defaultColor, 0.2f, changeColorEase);
			bar.AnimateAnchorY(false, 0.2f, changeColorEase);
		}
	}

	public void Tap()
	{
		// Precondition: fewer than bars.Length taps since the last Restart, because each call
		// takes the next bar.
		Bar bar = bars[tapCount++];
		bar.tapTime = Time.unscaledTime;
		bar.SetColor(tappedColor, 0.1f, changeColorEase);
		bar.AnimateAnchorY(true, 0.2f, changeColorEase);
		if (tapCount < bars.Length)
		{
			return;
		}
		// Gap i is bar i+1's tap time minus bar i's; taps at 0, 0.5 and 1.1 give gaps 0.5 and 0.6,
		// with a mean of 0.55.
		float[] gaps = bars.Skip(1).Select((b, i) => b.tapTime - bars[i].tapTime).ToArray();
		float mean = gaps.Average();
		// With a mean of 0.55 and a tolerance of 0.25, every gap must lie between 0.4125 and
		// 0.6875.
		bool inRhythm = gaps.All(gap => Mathf.Abs(gap - mean) <= mean * rhythmTolerance);
		Debug.Log(FormattableString.Invariant($"Tempres: {bars.Length} taps, gaps {string.Join(" ", gaps.Select(g => g.ToString("0.###")))} s, in rhythm: {inRhythm}"));
		// In freeplay even good rhythm only restarts, so login never starts from here.
		if (inRhythm && !freeplay)
		{
			enableInput = false;
			ianDesktop.StartLoginAnimation();
			return;
		}
		Restart();
	}
}
