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
		throw new NotImplementedException("gap");
	}

	public void UpdateValue()
	{
		throw new NotImplementedException("gap");
	}

	public void ChangeContentValue(int direction, bool finerChange)
	{
		throw new NotImplementedException("gap");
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
