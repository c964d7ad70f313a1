using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseModeContentArrows : MonoBehaviour
{
	public Text valueText;
	public SpriteAnimation[] glitches = new SpriteAnimation[0];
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
	public void ChangeContentValue(int direction, bool finerChange)
	{
		int value = Mathf.Clamp(contentData.value + direction, 0, contentData.MaxValue);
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
		Narration.Say(valueText.text, NarrationCategory.Navigation);
	}

	public void ShowDisabledIcon()
	{
		throw new NotImplementedException("gap");
	}

	public void PlayGlitchAnimation()
	{
		throw new NotImplementedException("gap");
	}
}
