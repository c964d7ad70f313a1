/*
 * Row control that shows one setting's value as text and steps it with arrow input, backed by a
 * PauseMenuContentData that it loads and saves. Initialize must run first to bind the data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseModeContentArrows : MonoBehaviour
{
	public Text valueText;
	public SpriteAnimation[] glitches = new SpriteAnimation[0];
	/// <summary>
	/// Not serialized, so it must be assigned before ShowDisabledIcon is called.
	/// </summary>
	[NonSerialized] public GameObject disabledImage;
	[NonSerialized] public PauseMenuContentData contentData;
	[NonSerialized] public bool canChangeContentValue = true;
	[NonSerialized] public bool showedGlitchOnce;

	public void Initialize(PauseMenuMode mode, PauseMenuContentData contentData)
	{
		this.contentData = contentData;
		UpdateValue();
	}

	public void UpdateValue()
	{
		contentData.LoadValue();
		valueText.text = contentData.ValueText;
	}

	// A value stops at its ends; a row that needs confirmation keeps the new value until it is confirmed.
	// A percentage moves in tens, or in ones with the finer change.
	public void ChangeContentValue(int direction, bool finerChange)
	{
		// With MaxValue 100 and value 95, a rise without finer change moves 10 and clamps to 100.
		// A value already at an end plays the border sound instead, and nothing is saved.
		int step = finerChange || contentData.MaxValue < 100 ? 1 : 10;
		int value = Mathf.Clamp(contentData.value + direction * step, 0, contentData.MaxValue);
		if (value == contentData.value)
		{
			scrConductor.PlayImmediatelyIgnoringTimeScale("sndPagerCursorBorder", 1, RDUtils.GetMixerGroup("PauseMenu"));
			return;
		}
		contentData.value = value;
		if (!contentData.needsConfirmation)
		{
			contentData.SaveValue();
		}
		valueText.text = contentData.ValueText;
		scrConductor.PlayImmediatelyIgnoringTimeScale("sndPagerValue", 1, RDUtils.GetMixerGroup("PauseMenu"));
		// The new text is also read aloud.
		Narration.Say(valueText.text, NarrationCategory.Navigation);
	}

	public void ShowDisabledIcon()
	{
		disabledImage.SetActive(true);
	}

	public void PlayGlitchAnimation()
	{
		foreach (SpriteAnimation glitch in glitches)
		{
			// Each glitch is stopped before playing so that one already running starts over.
			glitch.Stop();
			glitch.gameObject.SetActive(true);
			glitch.Play();
		}
	}
}
