/*
 * Runs the startup warning screen. On start it either opens the first-time setup menu, when
 * calibration was never done or setup is forced, or queues the screen text for narration, and it
 * sets a default resolution once. While setup is open, its background dims and the monitor text is
 * hidden. Closing setup restores the text, clears the forced-setup flag and starts narration. Any
 * key or left click then fades the canvas and leaves for custom level select or the main menu, and
 * Start leaves at once when warnings are off and no setup is needed.
 */
using System;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class scnLogo : scnBase
{
	private void Awake()
	{
		base.Awake();
		scnBase._instance = this;
	}

	private void OnToggleSettings(bool show)
	{
		showingFirstTimeSetup = show;
		firstTimeSetupMenuBackground.DOKill(false);
		if (showingFirstTimeSetup)
		{
			firstTimeSetupMenuBackground.DOFade(0.5f, 0.15f);
			// A zero duration hides the text at once while the menu is open.
			FadeMonitorContent(0f, 0f);
			return;
		}
		PlayInitialNarration();
		// With the flag cleared, the next start reopens setup only if calibration is still
		// missing.
		Persistence.SetForceFirstTimeSetup(false);
		firstTimeSetupMenuBackground.DOFade(0f, 0.15f);
		FadeMonitorContent(1f, 1f);
	}

	private void PlayInitialNarration()
	{
		Narration.Set(RDString.Get("narration.titleAndVersion").Replace("[versionNumber]", Application.version), -1, -1, ElementType.None, null, null, false);
		Narration.Set(titleText.text, -1, -1, ElementType.None, null, null, false);
		Narration.Set(descriptionText.text, -1, -1, ElementType.None, null, null, false);
		Narration.Say(continueText.text, NarrationCategory.Notification, false, Array.Empty<NarrationActionName>());
		Narration.SetInstructions(continueText.text, Array.Empty<NarrationActionName>());
	}

	private void FadeMonitorContent(float target, float duration)
	{
		titleText.DOFade(target, duration);
		descriptionText.DOFade(target, duration);
		continueText.DOFade(target, duration);
		warningIcon.DOFade(target, duration);
	}

	private void Start()
	{
		base.Start();
		// This result is kept so the auto-exit check below can never skip a needed setup.
		bool flag = !Persistence.GetDidCalibration() || Persistence.GetForceFirstTimeSetup();
		if (flag)
		{
			Narration.ForceNarrationOn(false);
			firstTimeSetupMenu.Initialize();
			firstTimeSetupMenu.toggleVisibility += new RDPauseMenu.ToggleVisibility(OnToggleSettings);
			firstTimeSetupMenu.Show();
		}
		else
		{
			PlayInitialNarration();
		}
		if (!Persistence.GetDefaultResolution())
		{
			RDBaseDllDummy.printem(string.Format("Persistence.GetFirstTimePlaying(): {0}", Persistence.GetFirstTimePlaying()));
			scrVfxControl.SetDefaultFullscreenResolution(RDBase.debugSettings.RunningOnSteamDeck && SteamIntegration.IsSteamInBigPictureMode);
			// Storing true makes this resolution step run only on the first start.
			Persistence.SetDefaultResolution(true);
		}
		if (!Persistence.GetShowStartupWarnings() && !flag)
		{
			Exit();
			return;
		}
		// The auto-exit path returns before this line, so the fader is cleared only when the
		// screen stays.
		canvasFader.color = Color.clear;
	}

	private void Exit()
	{
		string argument = UrlProtocolHandler.GetArgument();
		if (!String.IsNullOrEmpty(argument))
		{
			scnCLS.urlProtocolArg = argument;
			RDBaseDllDummy.printem("ScnLogo: has protocol args, going to custom level select");
			GoToCustomLevelSelect();
			return;
		}
		GoToMainMenu();
	}

	private void Update()
	{
		base.Update();
		// While the window is unfocused, input polling and RDInput.Update are both skipped.
		if (!Application.isFocused)
		{
			return;
		}
		RDInput.Update();
		bool anyKeyDown = Input.anyKeyDown || Input.GetMouseButtonDown(0);
		if (!showingFirstTimeSetup && !lockInput && anyKeyDown)
		{
			// Locking here means extra presses during the fade cannot start a second fade or a
			// second Exit.
			lockInput = true;
			RDBase.PlaySound("sndPagerButton", 1f, RDUtils.GetMixerGroup("MainMenu"), 1f, 0f);
			canvasFader.DOFade(1f, 0.5f).OnComplete(delegate
			{
				Exit();
			});
		}
	}
	private void UpdateFont(Text text)
	{
		RDConstants rdconstants = RDConstants.data;
		if (RDString.isCJK || Persistence.GetReducePixelFontUsage())
		{
			text.font = RDString.currentLanguageFont;
			text.lineSpacing = 1f;
			EightSidedOutline component = text.gameObject.GetComponent<EightSidedOutline>();
			if (component)
			{
				// The outline scales with the text size: for example, a fontSize of 24 gives an
				// effectDistance of 2.
				float num = (float)text.fontSize / 12f;
				component.effectDistance = num;
				return;
			}
		}
		else
		{
			// Best-fit resizing is turned off only on this Latin font path.
			text.font = rdconstants.latinFontPack.font;
			text.resizeTextForBestFit = false;
		}
	}

	public override void Localize()
	{
		titleText.text = RDString.Get(titleStringToUI.key);
		descriptionText.text = RDString.Get(descriptionStringToUI.key);
		continueText.text = RDString.Get(continueStringToUI.key);
		UpdateFont(titleText);
		UpdateFont(descriptionText);
		UpdateFont(continueText);
	}

	public Image canvasFader;


	public Text gamerTagText;


	public Text titleText;


	public RDStringToUIText titleStringToUI;


	public Text descriptionText;


	public RDStringToUIText descriptionStringToUI;


	public Text continueText;


	public RDStringToUIText continueStringToUI;


	public Image warningIcon;

	public RDPauseMenu firstTimeSetupMenu;

	public Image firstTimeSetupMenuBackground;

	private const float fadeDuration = 0.5f;

	private bool lockInput;

	private bool showingFirstTimeSetup;
}
