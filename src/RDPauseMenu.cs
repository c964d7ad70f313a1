using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RDPauseMenu : MonoBehaviour
{
	public delegate void ToggleVisibility(bool show);

	public static bool inputsLocked;

	public ToggleVisibility toggleVisibility;

	public PauseMenuData pauseMenuData;

	public PauseModeName firstModeName;

	public PauseModeName currentModeName;

	public Text detailDescription;

	public Text detailValue;

	public scnLevelSelect levelSelect;

	public bool dogMode;

	public bool showing;

	public bool goingToScene;

	public bool usingOptionDetail;

	public void Initialize()
	{
		throw new NotImplementedException("gap");
	}

	public void Show()
	{
		throw new NotImplementedException("gap");
	}

	public void Hide()
	{
		throw new NotImplementedException("gap");
	}

	public void ShowAnimated(bool usesLevelDetail, bool movingForward, bool playSFX)
	{
		throw new NotImplementedException("gap");
	}

	public IEnumerator ChangeMode(PauseModeName modeName, bool goingBack = false)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateCurrentMode()
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateLevelDetail(string description, string value, bool needsConfirmation)
	{
		throw new NotImplementedException("gap");
	}

	public string GetSettingDetailValue(PauseMenuContentData contentData, PauseModeContentArrows contentArrows)
	{
		throw new NotImplementedException("gap");
	}

	public void PlayStaticAnimation(float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void GoToScene(string sceneName)
	{
		throw new NotImplementedException("gap");
	}
}
