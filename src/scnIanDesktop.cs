/*
 * Runs an in-game desktop scene as a small state machine over ComputerState. Start picks Login or
 * Desktop from the saved login flag, and Update routes each frame's input according to the current
 * state. The Tempres program doubles as the login puzzle. StartLoginAnimation, a public entry
 * point, saves the flag and ends in OpenDesktop. Opening and closing a program tweens its screen
 * between its icon and its resting place while the state sits in InAnimation, so input is dropped
 * until the final callback settles the state. currentProgramIndex is shared by the highlight, the
 * open and close animations and the focus handler.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using RDEvent;

public class scnIanDesktop : scnBase
{
    [Header("General")]
    public RectTransform lockScreen;
    public RectTransform desktopScreen;
    public RectTransform tempresScreen;
    public RectTransform stackerScreen;
    public Image mainFader;

    [Header("Login")]
    public CanvasGroup loginCanvas;
    public RectTransform avatarLayer;
    public RectTransform welcomeLayer;
    public RectTransform loadingIcon;

    [Header("Desktop")]
    public RectTransform currentProgramSelected;
    public Button[] programButtons;
    public GameObject desktopBar;
    public GameObject programBar;

    public Button xboxProgram;

    public float welcomeMessageDelay = 2;
    public float loginInitialPosition;

    [Header("Tempres")]
    public TempresManager tempresManager;
    public RectTransform tempresBG;
    public Image tempresBGImage; 
    
    public GameObject tempresBar;

    [Header("Stacker")]
    public RhythmStackerManager stackerManager;

    public GameObject stackerBar;

    /// <summary>
    /// The ambience started in Start, faded out by ExitToHospital.
    /// </summary>
    AudioSource desktopAmbience;

    ComputerState state;

    /// <summary>
    /// Set to 0, 1 and 2 by OpenStacker, OpenTempres and OpenAdofai. It also indexes programButtons
    /// for the highlight and the animation start point.
    /// </summary>
    int currentProgramIndex;

    /// <summary>
    /// Makes the first lock-screen press open the Tempres login only once; later presses become
    /// taps.
    /// </summary>
    bool firstPress;
    bool mouseDown;

    float loginEndYPos;

    void OnApplicationFocus(bool focus)
    {
        base.OnApplicationFocus(focus);

        // OpenAdofai leaves the state in InAnimation, and losing focus after it is what returns
        // control to the desktop.
        if (!focus)
        {
            if (currentProgramIndex == 2 && state == ComputerState.InAnimation)
            {
                state = ComputerState.Desktop;
            }
        }
    }

    private void Awake()
    {
        base.Awake();
        _instance = this;
    }

    void Start()
    {
        base.Start();

        //Store the original y position and move off screen
        loginEndYPos = avatarLayer.anchoredPosition.y;
        // Moves the avatar to loginInitialPosition so that ShowTempresLogin can slide it back to
        // the stored y.
        avatarLayer.anchoredPosition = new Vector2(avatarLayer.anchoredPosition.x, loginInitialPosition);

        // Every screen starts hidden, and only the one matching the saved state is shown below.
        lockScreen.gameObject.SetActive(false);
        welcomeLayer.gameObject.SetActive(false);
        desktopScreen.gameObject.SetActive(false);
        tempresScreen.gameObject.SetActive(false);
        stackerScreen.gameObject.SetActive(false);

        scrConductor.instance.SetBPM(120, true);

        desktopAmbience = scrConductor.instance.PlaySong("sndDesktopAmbienceStartup", RDUtils.GetMixerGroup("AmbienceParent"), 1);

        bool unlocked = Persistence.GetIanDesktopLogin();
        state = unlocked ? ComputerState.Desktop : ComputerState.Login;

        if (state == ComputerState.Login)
        {
            lockScreen.gameObject.SetActive(true);
        }
        else if (state == ComputerState.Desktop)
        {
            desktopScreen.gameObject.SetActive(true);
        }

        tempresManager.ianDesktop = this;
        stackerManager.ianDesktop = this;
    }

    void Update()
    {
        base.Update();

        // Quit drops all input, so the fade in ExitToHospital cannot be interrupted.
        if (state == ComputerState.Quit) return;

        // InAnimation has no branch, so every press is ignored while a transition runs.
        if (state == ComputerState.Login)
        {
            if (RDInput.cancelPress)
            {
                ExitToHospital();
            }
            else if (RDInput.anyPlayerPress)
            {
                InputOnLogin();
            }
        }
        else if (state == ComputerState.Desktop)
        {
            if (RDInput.leftPress)
            {
                MoveBetweenPrograms(-1);
            }
            else if (RDInput.rightPress)
            {
                MoveBetweenPrograms(1);
            }
            else if (RDInput.cancelPress)
            {
                ExitToHospital();
            }
            else if (RDInput.anyPlayerPress)
            {
                SelectProgram();
            }
        }
        else if (state == ComputerState.InGame)
        {
            if (RDInput.cancelPress)
            {
                CloseProgram();
            }
            else if (RDInput.anyPlayerPress)
            {
                // Outside Login this forwards the press to the Tempres manager as a tap, if that
                // game is active and accepting input.
                this.InputOnLogin();
            }
        }
    }

    public void InputOnLogin()
    {
        if (!this.firstPress && state == ComputerState.Login)
        {
            this.firstPress = true;
            this.ShowTempresLogin();
            return;
        }
        // Reached on later login presses and while in game. Input stays off until a delayed
        // callback in ShowTempresLogin or OpenTempres enables it.
        if (this.tempresManager.gameObject.activeInHierarchy && this.tempresManager.enableInput)
        {
            this.tempresManager.Tap();
        }
    }

    public void OnMousePress(bool released)
    {
        this.mouseDown = !released;
    }

    public bool TestMouseDown()
    {
        // Reads and clears the flag, so each press is reported to only one check.
        bool result = this.mouseDown;
        this.mouseDown = false;
        return result;
    }

    void ShowTempresLogin()
    {
        tempresScreen.gameObject.SetActive(true);
        PlaySound("sndDesktopBeepD5_6");

        // Captured before zeroing so the background can grow back to its authored size.
        Vector2 originalScale = tempresBG.localScale;
        tempresBG.localScale = Vector2.zero;
        tempresBG.gameObject.SetActive(true);

        // Timeline: the avatar moves for 0.75 s, the background grows from 0.15 s, the bars are
        // built at 0.4 s, and taps are accepted from 1 s.
        DOTween.Sequence()
        .Insert(0, avatarLayer.DOAnchorPosY(loginEndYPos, 0.75f).SetEase(Ease.OutCubic))
        .Insert(0.15f, tempresBG.DOScale(originalScale, 1.5f).SetEase(Ease.OutExpo))
        .InsertCallback(0.4f, () => { tempresManager.InitializeBars(); })
        .InsertCallback(1f, () => { tempresManager.enableInput = true; });

    }



    public void StartLoginAnimation()
    {
        // Saved first, so the next visit starts on the desktop even if the scene is left during
        // the animation.
        Persistence.SetIanDesktopLogin(true);

        Vector2 welcomeMessagePos = welcomeLayer.localPosition;
        CanvasGroup welcomeMessageCanvas = welcomeLayer.GetComponent<CanvasGroup>();
        // Starts the welcome text 10 units low and fully transparent so it can rise and fade in.
        welcomeLayer.localPosition = new Vector2(welcomeMessagePos.x, welcomeMessagePos.y - 10);
        welcomeMessageCanvas.alpha = 0;
        welcomeLayer.gameObject.SetActive(true);
        

        desktopScreen.gameObject.SetActive(true);

        // 10000 degrees over 100 s keeps the loading icon spinning well past the sequence.
        loadingIcon.DOLocalRotate(new Vector3(0, 0, 10000), 100, RotateMode.FastBeyond360);
        // With welcomeMessageDelay 2, the welcome text rises and fades in from 0.33 s to 1.33 s.
        // The login panel and the Tempres background then slide and fade away from 2 s, and the
        // desktop opens at 2.5 s.
        DOTween.Sequence()
        .Insert(0.33f, welcomeLayer.DOLocalMoveY(welcomeMessagePos.y, 1).SetEase(Ease.OutCubic))
        .Insert(0.33f, welcomeMessageCanvas.DOFade(1, 1).SetEase(Ease.OutCubic))
        .Insert(welcomeMessageDelay, loginCanvas.transform.DOLocalMoveY(-160, 0.5f).SetEase(Ease.OutCubic))
        .Insert(welcomeMessageDelay, tempresBG.DOLocalMoveY(-180, 0.5f).SetEase(Ease.OutCubic))
        .Insert(welcomeMessageDelay, loginCanvas.DOFade(0, 0.5f).SetEase(Ease.OutCubic))
        .InsertCallback(welcomeMessageDelay + 0.5f, () => {OpenDesktop();});
    }

    public void OpenDesktop()
    {
        // The guard makes this act only once, from Login.
        if (state != ComputerState.Login) return;
        state = ComputerState.Desktop;
        tempresScreen.gameObject.SetActive(false);
        lockScreen.gameObject.SetActive(false);
    }

    public void OpenTempres()
    {
        currentProgramIndex = 1;
        // Moves the highlight to this program without a sound. This happens before the state
        // check, so the highlight moves even when the open is refused.
        MoveBetweenPrograms(0);
        // Opens only from the idle desktop; presses during an animation or in game do nothing
        // here.
        if (state != ComputerState.Desktop) return;

        state = ComputerState.InAnimation;
        PlaySound("sndDesktopBeepD5_6");

        tempresBar.SetActive(true);
        stackerBar.SetActive(false);

        tempresBG.sizeDelta = new Vector2(267, 159);
        tempresBG.localPosition = new Vector2(0, -4.5f);
        tempresBGImage.color = new Color(0.6f, 0.6f, 0.6f);
        tempresBG.gameObject.SetActive(true);

        tempresManager.enableInput = false;
        tempresManager.freeplay = true;
        // On a reopen, the bars are restarted and collapsed now, then grown in once the window has
        // opened. While initalized is false, neither step runs.
        if (tempresManager.initalized)
        {
            tempresManager.Restart();
            tempresManager.PreInitializeBars();
        }

        OpenProgram(tempresScreen, () =>
        {
            if (tempresManager.initalized)
                tempresManager.InitializeBars();

            DOTween.Sequence()
            .InsertCallback(0.6f, () => {tempresManager.enableInput = true; });
        });
    }

    public void OpenStacker()
    {
        currentProgramIndex = 0;
        MoveBetweenPrograms(0);
        if (state != ComputerState.Desktop) return;

        state = ComputerState.InAnimation;
        PlaySound("sndDesktopBeepD5_6");

        stackerBar.SetActive(true);
        tempresBar.SetActive(false);

        OpenProgram(stackerScreen, () => 
        { 
            // Activated only after the window has settled, then restarted so that each open begins
            // fresh.
            stackerManager.gameObject.SetActive(true);
            stackerManager.RestartExternal();
        });
    }

    public void OpenAdofai()
    {
        currentProgramIndex = 2;
        MoveBetweenPrograms(0);
        if (state != ComputerState.Desktop) return;

        state = ComputerState.InAnimation;
        PlaySound("sndDesktopBeepD5_6");

        // No program window opens here, so only OnApplicationFocus can take the state out of
        // InAnimation.
        Application.OpenURL("https://store.steampowered.com/app/977950/A_Dance_of_Fire_and_Ice/");
    }

    public void OpenProgram(RectTransform currentProgram, Action onOpenProgram = null)
    {
        desktopBar.SetActive(false);
        programBar.SetActive(true);

        currentProgram.gameObject.SetActive(true);
        Vector3 currentPosition = currentProgram.localPosition;
        Vector3 currentScale = currentProgram.localScale;

        // Starts at the program's icon with zero scale, then grows into its authored place and
        // size over 0.5 s.
        currentProgram.localPosition = programButtons[currentProgramIndex].transform.localPosition;
        currentProgram.localScale = Vector3.zero;
        DOTween.Sequence()
        .Insert(0, currentProgram.DOLocalMove(currentPosition, 0.5f).SetEase(Ease.OutExpo))
        .Insert(0, currentProgram.DOScale(currentScale, 0.5f).SetEase(Ease.OutExpo))
        .InsertCallback(0.5f, () =>
        {
            // Snaps to the stored values and runs the program's setup before InGame lets Update
            // route input to it.
            currentProgram.localScale = currentScale;
            currentProgram.localPosition = currentPosition;

            onOpenProgram?.Invoke();

            state = ComputerState.InGame;
        });
    }

    public void CloseProgram()
    {
        if  (state != ComputerState.InGame) return;

        state = ComputerState.InAnimation;
        PlaySound("sndDesktopBeepD4_6");

        desktopBar.SetActive(true);
        programBar.SetActive(false);

        RectTransform currentProgram;
        // Only index 1 is Tempres; any other index, including 0, closes the Stacker screen.
        if (currentProgramIndex == 1)
        {
            currentProgram = tempresScreen;
        }
        else
        {
            currentProgram = stackerScreen;
        }

        Vector3 currentPosition = currentProgram.localPosition;
        Vector3 buttonPos = programButtons[currentProgramIndex].transform.localPosition;

        DOTween.Sequence()
        .Insert(0, currentProgram.DOLocalMove(buttonPos, 0.5f).SetEase(Ease.OutExpo))
        .Insert(0, currentProgram.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutExpo))
        .InsertCallback(0.5f, () =>
        {
            // Restores scale to one, not to a stored scale, along with the original position, so
            // the hidden screen is ready for the next OpenProgram.
            currentProgram.localScale = Vector3.one;
            currentProgram.localPosition = currentPosition;

            currentProgram.gameObject.SetActive(false);

            state = ComputerState.Desktop;
        });
    }

    public void ExitToHospital()
    {
        if (state == ComputerState.Quit) return;
        // Set before fading, so Update and any second call do nothing during the one-second fade.
        state = ComputerState.Quit;

        mainFader.enabled = true;
        mainFader.color = Color.clear;

        desktopAmbience.DOFade(0, 1f);

        mainFader
        .DOFade(1, 1)
        .SetEase(Ease.OutExpo)
        .OnComplete(() =>
        {
            // The scene changes only after the fader is fully opaque.
            scnBase.GoToLevelSelect();
        });
    }

    void MoveBetweenPrograms(int direction)
    {
        if (direction != 0) PlaySound("sndDesktopBeepD4_6");

        // Clamped, not wrapped. With three buttons, pressing right at index 2 stays at 2 but still
        // beeps.
        currentProgramIndex = Mathf.Clamp(currentProgramIndex + direction, 0, programButtons.Length - 1);
        currentProgramSelected.localPosition = programButtons[currentProgramIndex].transform.localPosition;
    }

    void SelectProgram()
    {
        // Runs the highlighted button's onClick listeners, the same as clicking it.
        programButtons[currentProgramIndex].onClick.Invoke();
    }

    AudioSource PlaySound(string sound, float volume = 1, float pitch = 1)
    {
        return scrConductor.PlayImmediately(sound, volume, RDUtils.GetMixerGroup("IanDesktop"), pitch);
    }

    /// <summary>
    /// InAnimation blocks input, and InGame sends cancel to CloseProgram and other presses to the
    /// Tempres taps.
    /// </summary>
    enum ComputerState
    {
        Login,
        Desktop,
        InAnimation,
        InGame,
        Quit,
    }
}
