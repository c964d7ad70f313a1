using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class scnLevelSelect : scnBase
{
	public new static scnLevelSelect instance => scnBase.instance as scnLevelSelect;

	public GameObject cameraObject;

	public Tween camMoveXTween;

	public AudioListener listener;

	public Text patientQuote;

	public bool controlsAreLocked;

	public static void LevelSelectPlaySound(string sound, float volume = 1f, float pitch = 1f, float pan = 0f)
	{
		throw new NotImplementedException("gap");
	}

	public void GoToLevelSequence(string level)
	{
		throw new NotImplementedException("gap");
	}

	public void HidePauseMenu()
	{
		throw new NotImplementedException("gap");
	}

	public void StopAllAmbiences(float fadeDuration)
	{
		throw new NotImplementedException("gap");
	}

	public void MusicFadeOut(float duration)
	{
		throw new NotImplementedException("gap");
	}
}
