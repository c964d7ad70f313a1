/*
 * Runs a pause menu built from PauseMenuData. Initialize creates one hidden PauseMenuMode per mode
 * entry, keyed by name, then hides the menu, so it must run before Show. Show activates the menu
 * and switches to firstModeName through the ChangeMode coroutine; Hide deactivates the current
 * mode and the menu, and toggleVisibility is told of both. While the menu is showing and inputs
 * are not locked, Update turns one input per frame into a move, a value change or a selection on
 * the current mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RDPauseMenu : MonoBehaviour
{
	public delegate void ToggleVisibility(bool show);

	/// <summary>
	/// Static, so it is shared by every pause menu; Show always clears it.
	/// </summary>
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

	public PauseMenuMode modePrefab;

	public RectTransform modesContainer;

	public GameObject staticImage;

	/// <summary>
	/// Mode entries with the same name overwrite each other, and the last one is kept.
	/// </summary>
	readonly Dictionary<PauseModeName, PauseMenuMode> modes = new Dictionary<PauseModeName, PauseMenuMode>();

	/// <summary>
	/// Null when currentModeName has no built mode, for example before Initialize.
	/// </summary>
	PauseMenuMode CurrentMode => modes.TryGetValue(currentModeName, out PauseMenuMode mode) ? mode : null;

	public void Initialize()
	{
		foreach (PauseMenuModeData modeData in pauseMenuData.modes)
		{
			PauseMenuMode mode = Instantiate(modePrefab, modesContainer);
			mode.Initialize(this, modeData, pauseMenuData);
			mode.gameObject.SetActive(false);
			modes[modeData.name] = mode;
		}
		gameObject.SetActive(false);
	}

	public void Show()
	{
		showing = true;
		inputsLocked = false;
		// The object is activated before StartCoroutine because Unity cannot start a coroutine on
		// an inactive GameObject.
		gameObject.SetActive(true);
		toggleVisibility?.Invoke(true);
		StartCoroutine(ChangeMode(firstModeName));
	}

	public void Hide()
	{
		showing = false;
		CurrentMode?.gameObject.SetActive(false);
		gameObject.SetActive(false);
		toggleVisibility?.Invoke(false);
	}

	public void ShowAnimated(bool usesLevelDetail, bool movingForward, bool playSFX)
	{
		usingOptionDetail = usesLevelDetail;
		detailDescription.gameObject.SetActive(usesLevelDetail);
		detailValue.gameObject.SetActive(usesLevelDetail);
	}

	public IEnumerator ChangeMode(PauseModeName modeName, bool goingBack = false)
	{
		PauseMenuMode previous = CurrentMode;
		if (!modes.TryGetValue(modeName, out PauseMenuMode mode))
		{
			yield break;
		}
		// lastModeName is recorded only when moving forward, so going back does not overwrite the
		// mode to return to.
		if (previous != null && previous != mode)
		{
			previous.Hide(goingBack);
			if (!goingBack)
			{
				mode.lastModeName = currentModeName;
			}
		}
		currentModeName = modeName;
		mode.gameObject.SetActive(true);
		mode.Show(false, goingBack);
		// Waits in real time, which Time.timeScale does not affect.
		yield return new WaitForSecondsRealtime(PauseMenuMode.ChangeModeAnimationDuration);
	}

	public void UpdateCurrentMode()
	{
		CurrentMode?.Show(true);
	}

	public void UpdateLevelDetail(string description, string value, bool needsConfirmation)
	{
		detailDescription.text = description;
		detailValue.text = value;
	}

	public string GetSettingDetailValue(PauseMenuContentData contentData, PauseModeContentArrows contentArrows)
	{
		// Returns an empty string when no arrows control is given; contentData is not read.
		return contentArrows != null ? contentArrows.valueText.text : "";
	}

	public void PlayStaticAnimation(float duration)
	{
		staticImage.SetActive(true);
		// Killing tweens with the id staticImage cancels a pending hide, so each call restarts the
		// timer. Example: a 0.5 s call followed by another 0.5 s call after 0.2 s hides the image
		// at 0.7 s, not 0.5 s.
		DOTween.Kill(staticImage);
		DOVirtual.DelayedCall(duration, () => staticImage.SetActive(false)).SetId(staticImage);
	}

	public void GoToScene(string sceneName)
	{
		goingToScene = true;
		scnBase.GoToScene(sceneName);
	}

	private void Update()
	{
		PauseMenuMode mode = CurrentMode;
		if (!showing || inputsLocked || mode == null)
		{
			return;
		}
		// Only one input acts per frame, in the order up, down, left or right, then any other
		// press. Right wins when both sides are pressed, and only Left Shift is passed on.
		if (RDInput.upPress)
		{
			mode.CurrentContentIndex--;
		}
		else if (RDInput.downPress)
		{
			mode.CurrentContentIndex++;
		}
		else if (RDInput.leftPress || RDInput.rightPress)
		{
			mode.ChangeContentValue(RDInput.rightPress ? 1 : -1, Input.GetKey(KeyCode.LeftShift));
		}
		else if (RDInput.anyPlayerPress)
		{
			StartCoroutine(mode.SelectContent());
		}
	}
}
