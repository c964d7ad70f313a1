/*
 * Runs the patient details panel on the level select screen. Show fills the panel from a
 * character's level metadata, saved rank and play mode, then slides it into view. Hide slides it
 * away and moves the camera back to the x recorded in Show. While the panel is visible, Update
 * reads input to move a selector between guest credits, the start button and the speed slider, to
 * change level speed or player mode, to open guest links, or to launch the level. Scanline sweeps,
 * boss glitch bursts and credit auto-scrolling run every frame even while hidden. Show resets the
 * shared state (selection, speed index, the parallel credit lists) that the other methods later
 * read, and each change re-issues screen reader narration.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using RDTools;
using RDTools.Framework;
using UnityEngine;
using UnityEngine.UI;

public class HeartMonitor : RDBase
{
    /// <summary>
    /// Resources folder prefix that Show joins with a character name to load the static portrait
    /// sprite.
    /// </summary>
    private const string CharacterSpritePath = "Portraits/";

    /// <summary>
    /// Turned on in Show and off in Hide. Update ignores all menu input while it is false.
    /// </summary>
    [NonSerialized]
    public bool visible;
    public scnDemoLevels demoLevels;
    public scnLevelSelect levelSelect;

    /// <summary>
    /// Horizontal panel offset used when the camera animation runs. For a left pager it becomes
    /// -(160 + StartXPos); with StartXPos 40 that is -200.
    /// </summary>
    public float StartXPos;
    /// <summary>
    /// Same as StartXPos, but used when the character skips the camera animation on select.
    /// </summary>
    public float MaxStartXPos;

    /// <summary>
    /// Overwritten in Show from the canvas camera size, so the inspector value only matters before
    /// the first Show.
    /// </summary>
    public float showY;
    public float showYOvershoot;
    /// <summary>
    /// Overwritten in Hide from the canvas camera size before the slide-down tween.
    /// </summary>
    public float hideY;

    /// <summary>
    /// Animations that Show starts and that Hide stops once its slide-down finishes.
    /// </summary>
    public CLSAnimation[] animations;

    public GameObject guestPrefab;

    public RequiredControllerTablet requiredControllerTablet;
    public bool isRWLevel;

    [Header("Scanlines")]
    public RectTransform scanlines;
    public float scanlinesTopY;
    public float scanlinesBottomY;
    public float scanlinesAnimDuration;
    public float scanlinesMinDelay;
    public float scanlinesMaxDelay;
    
    /// <summary>
    /// Time.time at which Update may start the next scanline sweep. Awake sets it to the current
    /// time, so the first sweep starts at once.
    /// </summary>
    private float scanlinesCurrentAnimTime; 

    [Header("Top Section")] 
    public GameObject[] levelDetailTypes;
    public Text levelName;
    public RectTransform creditsContainer;
    public Text characterName;
    public Text descriptionPixel;
    public TMPro.TMP_Text descriptionVector;
    public Image characterPortraitStatic;
    public GameObject papyrus;
    public GameObject star;
    
    public float screenAnimationSpeed;

    [Header("Rank")]
    public GameObject rankContainer;
    public RawImage rankRawImage;
    public RankSprite[] normalRankSprites;
    /// <summary>
    /// Maps each parsed rank to its texture. Awake fills it from normalRankSprites, and Show picks
    /// this one or bossRanks for the rank badge.
    /// </summary>
    private Dictionary<Rank, Texture> normalRanks;
    public RankSprite[] bossRankSprites;
    private Dictionary<Rank, Texture> bossRanks;
    
    [Header("Selector")]
    public RectTransform selector;
    public RectTransform scrollableContainer;
    public float scrollContainerMaxHeight;
    public float scrollContainerMinHeight;
    public float scrollContainerAnimDuration;
    public Ease scrollContainerEase;
    public BpmAnimationManager bpmManager;
    public GameObject downArrow;
    public GameObject upArrow;
    
    [Header("Start")]
    public RectTransform start;
    public SpriteAnimation onePlayerAnim;
    public SpriteAnimation twoPlayerAnim;
    public Shadow startShadow;
    public Color startShadow1PColor;
    public Color startShadow2PColor;
    public Image startBackground;
    public Image leftArrowImage;
    public Image rightArrowImage;
    public Image startImage;
    public RectTransform startButtonContent;
    public RectTransform rightArrow;
    public RectTransform leftArrow;
    public Sprite startBackground1PIdle;
    public Sprite startBackground2PIdle;
    public Sprite startBackground1PSelected;
    public Sprite startBackground2PSelected;
    public Sprite leftArrow1PSprite;
    public Sprite leftArrow2PSprite;
    
    [Header("Speed")]
    public RectTransform speed;
    public RectTransform speedContainer;
    public Image speedBackground;
    public Sprite speedSelected;
    public Sprite speedIdle;
    /// <summary>
    /// Show and ChangeLevelSpeed index into this by position. Which speed each index means depends
    /// on the name stored in that entry.
    /// </summary>
    public SpeedSetting[] speedSettings;
    public CLSAnimation speedSettingIce;
    public CLSAnimation speedSettingChilli;
    public RectTransform speedDisc;

    [Header("GuestCredits")]
    public RectTransform guestCredits;

    [Header("Glitch")] public GameObject screenCrackImage;
    public SpriteAnimation[] glitches;
    public float minGlichTimer;
    public float maxGlitchTimer;
    
    private RectTransform rectTransform;
    private Sprite startSpriteIdle;
    private Sprite startSpriteSelected;
    private float rightArrowStartXPos;
    private float leftArrowStartXPos;
    /// <summary>
    /// Level enum name captured in Show and passed to the demo or level select scene when starting.
    /// </summary>
    private string levelToGo;
    /// <summary>
    /// Becomes true only when Show's slide-in tween completes, and false again in Hide. This keeps
    /// a press during the slide from launching the level.
    /// </summary>
    private bool canGoToLevel;
    /// <summary>
    /// True only for levels playable in both modes. Hide clears it.
    /// </summary>
    private bool canChangePlayerMode;
    /// <summary>
    /// Camera x that Hide tweens back to. float.MinValue marks that the camera was never moved, and
    /// Hide then leaves it alone.
    /// </summary>
    private float characterCamXPos;
    /// <summary>
    /// Set when the start press launches a level. It blocks all later input until the next Show's
    /// slide-in completes.
    /// </summary>
    [NonSerialized]
    public bool goingToLevel;
    
    /// <summary>
    /// Which row the selector frame sits on. Update does up/down arithmetic on its integer value.
    /// </summary>
    private SelectorPosition currentSelected;
    /// <summary>
    /// Position in speedSettings. Awake starts it at 1, and Show reassigns it from the requested
    /// speed.
    /// </summary>
    private int currentLevelSpeedIndex;
    private bool isSpeedOptionShown;
    private bool isGuestCreditShown;
    private int currentCredit;
    /// <summary>
    /// Scroll rows of the credits strip. Guest rows come first, and the cloned level title is last
    /// when any guest exists.
    /// </summary>
    private List<GameObject> creditsElements;
    /// <summary>
    /// Parallel to creditsElements by index, and holds the narration text for each row.
    /// </summary>
    public List<string> creditStrings = new List<string>();
    /// <summary>
    /// Holds one entry per guest only. The title row has no link, so its index is past the end of
    /// this list.
    /// </summary>
    public List<string> links = new List<string>();
    /// <summary>
    /// Counts down in Update. At zero it triggers an automatic credit scroll unless the selector is
    /// on the credits.
    /// </summary>
    private float creditsTimer;
    private bool playGlitch;
    /// <summary>
    /// Time.time after which Update restarts every glitch animation. It is re-rolled each time
    /// between minGlichTimer and maxGlitchTimer.
    /// </summary>
    private float currentGlitchTimer;
    /// <summary>
    /// Index into gc.startLocalizations and gc.start2PLocalizations for the current language. Awake
    /// falls back to the last entry.
    /// </summary>
    private int languageIndex;
    private bool _twoPlayerSelected;

    /// <summary>
    /// Speeds the player can choose. Update turns Ice into a level speed of 0.75, Chili into 1.5,
    /// and anything else into 1.0.
    /// </summary>
    public enum LevelSpeed
    {
        Normal = 0,
        Ice = 1,
        Chili = 2
    }

    /// <summary>
    /// Inspector pairing of a rank written as text with its badge texture. Awake parses the text
    /// with Rank.FromString.
    /// </summary>
    [Serializable]
    public struct RankSprite
    {
        public string rank;
        public Texture texture;
    }
    
    /// <summary>
    /// The declared order matters: Update adds or subtracts 1 from the integer value to move up or
    /// down, so GuestCredits is the top row and Speed the bottom.
    /// </summary>
    private enum SelectorPosition
    {
        GuestCredits,
        Start,
        Speed
    }
    
    [Serializable]
    public struct SpeedSetting
    {
        public LevelSpeed name;
        public float discXPos;
        public GameObject phoneScreen;
    }

    /// <summary>
    /// Index of the credit row currently in view, one behind currentCredit with wrap-around. With 3
    /// rows, currentCredit 0 gives 2 (the title) and currentCredit 1 gives 0 (the first guest).
    /// </summary>
    private int currentLinkID => (currentCredit + creditsElements.Count - 1) % creditsElements.Count;
    /// <summary>
    /// False for the title row, since links holds only guest entries. Also false for guests without
    /// a link.
    /// </summary>
    private bool currentLinkIsValid => currentLinkID < links.Count && links[currentLinkID] != null;

    private string playerModeNarration => TwoPlayerSelected ? RDString.Get("narration.twoPlayerMode") : RDString.Get("narration.onePlayerMode");

    /// <summary>
    /// Reads the speed name from the inspector entry, so it always follows whatever order
    /// speedSettings has.
    /// </summary>
    private LevelSpeed CurrentLevelSpeedName => speedSettings[currentLevelSpeedIndex].name;

    /// <summary>
    /// Setting this updates the start button art and arrows and nudges one arrow. The global mode
    /// flag is written on every set.
    /// </summary>
    private bool TwoPlayerSelected
    {
        get => _twoPlayerSelected;
        set
        {
            // Written before the equality check, so GC.twoPlayerMode is synced even when the value
            // does not change and the rest of the setter is skipped.
            GC.twoPlayerMode = value;
            
            if (TwoPlayerSelected == value)
            {
                return;
            }

            _twoPlayerSelected = value;

            // Switches to the selected background even if the start row is not the current
            // selection.
            startBackground.sprite = TwoPlayerSelected ? startBackground2PSelected : startBackground1PSelected;
            startShadow.effectColor = TwoPlayerSelected ? startShadow2PColor : startShadow1PColor;

            if (TwoPlayerSelected)
            {
                leftArrowImage.sprite = leftArrow2PSprite;
                rightArrowImage.sprite = leftArrow2PSprite;
                startImage.sprite = gc.start2PLocalizations[languageIndex].sprite;
            }
            else
            {
                leftArrowImage.sprite = leftArrow1PSprite;
                rightArrowImage.sprite = leftArrow1PSprite;
                startImage.sprite = gc.startLocalizations[languageIndex].sprite;
            }
            
            // Resizes the image to the texture's pixel size, because localized start sprites
            // differ in size.
            startImage.rectTransform.sizeDelta = new Vector2(startImage.sprite.texture.width, startImage.sprite.texture.height);
            
            onePlayerAnim.gameObject.SetActive(!TwoPlayerSelected);
            twoPlayerAnim.gameObject.SetActive(TwoPlayerSelected);

            // The arrow follows the left press of this frame. Whenever RDInput.leftPress is not
            // set, including calls from Show, the right arrow is the one nudged.
            var chosenArrow = RDInput.leftPress ? leftArrow : rightArrow;
            var startXPos = RDInput.leftPress ? leftArrowStartXPos : rightArrowStartXPos;
            var direction = RDInput.leftPress ? -1f : 1f;
            const float distanceMoved = 2f;
            const float animationTime = 0.09f;

            var endXPos = startXPos + (distanceMoved * direction);
            
            // Killing first and resetting to the rest x means a rapid second toggle restarts the
            // bump instead of drifting from a half-moved position.
            DOTween.Kill(chosenArrow);
            chosenArrow.anchoredPosition = new Vector2(startXPos, chosenArrow.anchoredPosition.y);
            // Moves out 2 units in 0.09 s, then back in 0.09 s, using unscaled time. With a rest x
            // of 10 on the right arrow, it goes to 12 and back to 10.
            chosenArrow.DOAnchorPosX(endXPos, animationTime).SetEase(Ease.InQuad).SetUpdate(ignoreTimeScale: true).OnComplete(() =>
            {
                chosenArrow.DOAnchorPosX(startXPos, animationTime).SetEase(Ease.OutExpo).SetUpdate(ignoreTimeScale: true);
            });
        }
    }

    /// <summary>
    /// Records the arrow rest positions that the setter returns to, builds the rank lookup tables,
    /// and picks the start sprite for the current language. Show later relies on all of these.
    /// </summary>
    private void Awake()
    {
        scanlinesCurrentAnimTime = Time.time;
        rightArrowStartXPos = rightArrow.anchoredPosition.x;
        leftArrowStartXPos = leftArrow.anchoredPosition.x;
        
        rectTransform = GetComponent<RectTransform>();

        // Dictionary.Add throws if two entries in one array parse to the same rank, so each rank
        // must appear once per array.
        ApplySpriteRanks(normalRankSprites, out normalRanks);
        ApplySpriteRanks(bossRankSprites, out bossRanks);
        
        static void ApplySpriteRanks(RankSprite[] spriteRanks, out Dictionary<Rank, Texture> ranks)
        {
            ranks = new Dictionary<Rank, Texture>();
            
            foreach (var rankSprite in spriteRanks)
            {
                ranks.Add(Rank.FromString(rankSprite.rank), rankSprite.texture);
            }
        }

        // If no entry matches the current language, the last localization is used.
        languageIndex = Array.FindIndex(gc.startLocalizations, localization => localization.language == RDString.language);
        if (languageIndex == -1)
        {
            languageIndex = gc.startLocalizations.Length - 1;
        }
        startImage.sprite = gc.startLocalizations[languageIndex].sprite;
        startImage.rectTransform.sizeDelta = new Vector2(startImage.sprite.texture.width, startImage.sprite.texture.height);

        currentSelected = SelectorPosition.Start;
        // Selection starts on Start and speed index 1. Show overwrites both each time it runs.
        currentLevelSpeedIndex = 1;
    }

    /// <summary>
    /// Runs the ambient effects and credit timer first, so they keep going while hidden, then
    /// handles input only when visible and not launching.
    /// </summary>
    private void Update()
    {
        // playGlitch is true only for boss levels. Show delays the first burst until the slide-in
        // ends.
        if (playGlitch && Time.time > currentGlitchTimer)
        {
            foreach(var sp in glitches)
            {
                sp.Stop();
                sp.gameObject.SetActive(true);
                sp.Play();
            }
            // Picks a new random wait after each burst, so bursts come at irregular intervals.
            currentGlitchTimer = Time.time + UnityEngine.Random.Range(minGlichTimer, maxGlitchTimer);
        }

        // Starts one linear sweep from the current y down to scanlinesBottomY.
        if (Time.time > scanlinesCurrentAnimTime)
        {
            // The setter truncates to an int and rounds down to an even step toward zero. For
            // example, 37.6 becomes 36 and -37.6 becomes -36, so the strip moves in 2-unit steps.
            DOTween.To(
                getter: () => scanlines.anchoredPosition.y,
                setter: y => RDUtils.AnchorPosY(scanlines, (int)y / 2 * 2),
                endValue: scanlinesBottomY,
                duration: scanlinesAnimDuration
            ).SetEase(Ease.Linear).OnComplete(() =>
            {
                RDUtils.AnchorPosY(scanlines, scanlinesTopY);
            });
            
            // The next start time includes the sweep duration plus a random pause, so sweeps never
            // overlap.
            scanlinesCurrentAnimTime = Time.time + scanlinesAnimDuration + UnityEngine.Random.Range(scanlinesMinDelay, scanlinesMaxDelay);
        }

        // When there are no credits, ScrollCredits returns at once without resetting the timer, so
        // this check stays true every frame.
        creditsTimer -= Time.deltaTime;
        
        // Auto-scrolling pauses while the player is browsing the credits manually.
        if (creditsTimer <= 0f && currentSelected != SelectorPosition.GuestCredits)
        {
            ScrollCredits(true);
        }

        // Everything below is input handling, and it is skipped during a launch or while hidden.
        if (goingToLevel || !visible)
        {
            return;
        }
        
        // Because the selection starts on Start, this only fires after the slide-in has set
        // canGoToLevel.
        if (currentSelected == SelectorPosition.Start && RDInput.anyPlayerPress && canGoToLevel && !goingToLevel)
        {
            // Set first so that later frames return early and a second press cannot start the
            // level twice.
            goingToLevel = true;
            
            // Picks the sprites for the current player mode. The idle-then-selected flip below
            // makes the button look pressed, and LateUpdate shifts its content to match.
            startSpriteIdle = TwoPlayerSelected ? startBackground2PIdle : startBackground1PIdle;
            startSpriteSelected = TwoPlayerSelected ? startBackground2PSelected : startBackground1PSelected;
            
            startBackground.sprite = startSpriteIdle;            
            // purposely make a delayed call using dotween independent of timescale to make it obvious the button was pressed. Also helps communicate that there's a problem vs nothing juice in the case of stutter
            DOVirtual.DelayedCall(0.1f, () => startBackground.sprite = startSpriteSelected);
            
            // Maps the chosen speed to the multiplier stored in scnGame.levelSpeed before the
            // scene change. Ice is 0.75, Chili is 1.5, and Normal or any other value is 1.0.
            float DetermineLevelSpeed()
            {
                switch (CurrentLevelSpeedName)
                {
                    case LevelSpeed.Ice:
                        return 0.75f;
                    case LevelSpeed.Chili:
                        return 1.5f;
                    default:
                        return 1.0f;
                }
            }

            scnGame.levelSpeed = DetermineLevelSpeed();
            
            // Either scene controller may be present. Each non-null one is told to start the same
            // level.
            if (demoLevels != null)
            {
                demoLevels.GoToLevelTrigger(levelToGo);
            }
        
            if (levelSelect != null)
            {                
                levelSelect.GoToLevelSequence(levelToGo);
            }
        }

        // Left and right mean something different on each row. On the credits row, left scrolls
        // back and right scrolls forward.
        if (RDInput.leftPress || RDInput.rightPress)
        {
            if (currentSelected == SelectorPosition.Speed)
            {
                ChangeLevelSpeed(RDInput.leftPress ? -1 : 1);
            }
            else if (currentSelected == SelectorPosition.Start && canChangePlayerMode)
            {
                // The setter has already updated GC.twoPlayerMode, so the sound choice below
                // reflects the new mode.
                TwoPlayerSelected = !TwoPlayerSelected;
                if (GC.twoPlayerMode)
                {
                    scnLevelSelect.LevelSelectPlaySound("sndTwoPlayersActivateR", 1f, 1f, GC.PanP1);
                    scnLevelSelect.LevelSelectPlaySound("sndTwoPlayersActivateL", 1f, 1f,GC.PanP2);
                }
                else
                {
                    scnLevelSelect.LevelSelectPlaySound("sndTwoPlayersDeactivate");
                }
                
                scnLevelSelect.LevelSelectPlaySound("sndPagerValue");
                // The narration hint set depends on which optional rows exist, matching the hints
                // Show gives.
                if (isSpeedOptionShown && isGuestCreditShown)
                {
                    Narration.Say(playerModeNarration, NarrationCategory.Navigation, false,
                        NarrationActionName.Up,
                        NarrationActionName.Up,
                        NarrationActionName.Down,
                        NarrationActionName.ForLevelSpeedSlider,
                        NarrationActionName.Down,
                        NarrationActionName.ForGuestCreditsList,
                        NarrationActionName.ToClose
                        );
                }
                else if (isSpeedOptionShown)
                {
                    Narration.Say(playerModeNarration, NarrationCategory.Navigation, false,
                        NarrationActionName.ToStart, 
                        NarrationActionName.ToChangePlayerMode, 
                        NarrationActionName.ForLevelSpeedSlider,
                        NarrationActionName.ToClose
                        );
                }
                else if (isGuestCreditShown)
                {
                    Narration.Say(playerModeNarration, NarrationCategory.Navigation, false,
                        NarrationActionName.Up,
                        NarrationActionName.ToChangePlayerMode,
                        NarrationActionName.ForGuestCreditsList,
                        NarrationActionName.ToClose
                    );
                }
                else
                {
                    Narration.Say(playerModeNarration, NarrationCategory.Navigation, false,
                        NarrationActionName.ToStart, 
                        NarrationActionName.ToChangePlayerMode, 
                        NarrationActionName.ToClose
                        );
                }
                
            }
            else if (currentSelected == SelectorPosition.GuestCredits)
            {
                ScrollCredits(RDInput.leftPress ? false : true, true);
            }
        }

        // Any press while a guest row with a link is in view opens that link. The title row never
        // has one.
        if (currentSelected == SelectorPosition.GuestCredits && RDInput.anyPlayerPress && currentLinkIsValid)
        {
            Application.OpenURL(links[currentLinkID]);
        }
        
        // With no up or down press, the target equals the current row, and ChangeSelectedOption
        // then returns at once.
        var desiredSelection = (int) currentSelected;
        if (RDInput.upPress)
        {
            desiredSelection -= 1;
        }
        else if (RDInput.downPress)
        {
            desiredSelection += 1;
        }

        // Row bounds depend on what Show enabled. Credits allow row 0, and speed allows row 2.
        // With neither, only Start (1) is reachable.
        var minSelection = isGuestCreditShown ? (int) SelectorPosition.GuestCredits : (int) SelectorPosition.Start;
        var maxSelection = isSpeedOptionShown ? (int) SelectorPosition.Speed : (int) SelectorPosition.Start;
        
        // Moving past an edge plays the border sound and leaves the selection unchanged.
        if (desiredSelection < minSelection || desiredSelection > maxSelection)
        {
            scnLevelSelect.LevelSelectPlaySound("sndPagerCursorBorder");
            desiredSelection = Mathf.Clamp(desiredSelection, minSelection, maxSelection);
            return;
        }
        
        ChangeSelectedOption((SelectorPosition) desiredSelection);
    }

    /// <summary>
    /// Runs after Update and any delayed sprite swap, so the content offset always matches the
    /// sprite shown this frame. The selected art gets (0, 0.5) and idle art gets (1, -0.5), giving
    /// the pressed look.
    /// </summary>
    private void LateUpdate()
    {
        if (startBackground.sprite == startBackground2PSelected || startBackground.sprite == startBackground1PSelected)
        {
            startButtonContent.anchoredPosition = new Vector2(0f, 0.5f);
        }
        else
        {
            startButtonContent.anchoredPosition = new Vector2(1f, -0.5f);
        }
        
        if (speedBackground.sprite == speedSelected)
        {
            speedContainer.anchoredPosition = new Vector2(0f, 0.5f);
        }
        else
        {
            speedContainer.anchoredPosition = new Vector2(1f, -0.5f);
        }
    }

    /// <summary>
    /// Moves one step through speedSettings. It swaps the shown phone screen and looping animation,
    /// slides the disc, and then plays sounds and narration.
    /// </summary>
    private void ChangeLevelSpeed(int direction)
    {
        // Out-of-range steps only play the border sound and change nothing.
        if (currentLevelSpeedIndex + direction >= speedSettings.Length ||
            currentLevelSpeedIndex + direction < 0)
        {
            scnLevelSelect.LevelSelectPlaySound("sndPagerCursorBorder");
            return;
        }
        
        // Turns off the old entry's screen and stops its animation before the index changes, since
        // CurrentLevelSpeedName reads the index.
        speedSettings[currentLevelSpeedIndex].phoneScreen.SetActive(false);
        
        switch (CurrentLevelSpeedName)
        {
            case LevelSpeed.Ice:
                speedSettingIce.Stop();
                break;
            case LevelSpeed.Chili:
                speedSettingChilli.Stop();
                break;
        }

        currentLevelSpeedIndex = Mathf.Clamp(currentLevelSpeedIndex + direction, 0, speedSettings.Length - 1);
        // Killing the running disc tween stops two tweens from fighting when speed changes
        // quickly. SetUpdate(true) keeps it moving under a zero time scale.
        DOTween.Kill(speedDisc);
        speedDisc.DOAnchorPosX(speedSettings[currentLevelSpeedIndex].discXPos, 0.3f).SetEase(Ease.OutExpo).SetUpdate(true);
        
        speedSettings[currentLevelSpeedIndex].phoneScreen.SetActive(true);
        // Normal has no sound of its own, so only Ice and Chili add one before the shared value
        // sound.
        var sound = "";
        
        switch (CurrentLevelSpeedName)
        {
            case LevelSpeed.Ice:
                speedSettingIce.Play();
                sound = "sndLevelDetailsSpeedIce";
                break;
            case LevelSpeed.Chili:
                speedSettingChilli.Play();
                sound = "sndLevelDetailsSpeedChili";
                break;
        }

        if (!RDUtils.IsNullOrEmpty(sound))
        {
            scnLevelSelect.LevelSelectPlaySound(sound);
        }
        
        scnLevelSelect.LevelSelectPlaySound("sndPagerValue");
        // The narration key is built from the enum name, for example narration.Ice.
        Narration.Say(RDString.Get($"narration.{CurrentLevelSpeedName}"), NarrationCategory.Navigation, false,
            NarrationActionName.ToChangeHorizontal, 
            NarrationActionName.ToGoBack, 
            NarrationActionName.ForColor);
    }
    
    /// <summary>
    /// Rebuilds the whole panel for one character at one difficulty and slides it into view. It
    /// resets selection, credits, speed, player mode and narration, and records the camera x for
    /// Hide. canGoToLevel turns true only when the slide-in finishes.
    /// </summary>
    public void Show(SelectableCharacter character, LevelSpeed type, Difficulty difficulty, LevelPlayMode levelPlayMode = LevelPlayMode.BothModes)
    {
        // Adds one guest row, its narration text and its link in step, so the three lists keep the
        // same indices. Returns false when the guest slot is empty.
        bool InstantiateGuest(GuestData gd)
        {
            if (gd == null)
            {
                return false;
            }

            var guestobject = Instantiate(guestPrefab, creditsContainer);
            var guest = guestobject.GetComponent<HeartMonitorGuest>();
            guest.Setup(gd);
            creditStrings.Add(RDString.Get("enum.GuestType." + gd.type) + " " + gd.name);
            links.Add(gd.link);
            creditsElements.Add(guestobject);

            return true;
        }
        
        // Looks up metadata for the level this character uses at the given difficulty.
        var metadata = GC.levelMetadata[character.levels[difficulty]];

        // Puts the cursor on Start without a sound. This does nothing if Start is already
        // selected, and it runs before the speed and credit flags are recomputed further down.
        ChangeSelectedOption(SelectorPosition.Start, playSound: false);

        // Left pagers place the panel on the negative side.
        var useStartXPosition = character.leftPager;
        var xPos = useStartXPosition ? StartXPos * -1f : StartXPos;

        if (!character.skipCamAnimOnSelect)
        {
            // Records where the camera is heading: the end value of a running tween, otherwise its
            // current x. The stored tween must be a Vector3 tweener for the cast to succeed.
            if (levelSelect.camMoveXTween != null)
            {
                characterCamXPos = ((TweenerCore<Vector3, Vector3, VectorOptions>)levelSelect.camMoveXTween).endValue.x;
            }
            else
            {
                characterCamXPos = levelSelect.cameraObject.transform.localPosition.x;
            }
            
            xPos = useStartXPosition ? -(160f + StartXPos) : StartXPos;
        }
        else
        {
            // Sentinel that tells Hide not to move the camera back.
            characterCamXPos = float.MinValue;
            xPos = useStartXPosition ? -(160f + MaxStartXPos) : MaxStartXPos;
        }
        
        // Only x is set here. The y slide happens at the end of Show.
        rectTransform.anchoredPosition = rectTransform.anchoredPosition.WithX(xPos);
        
        // Syncs the local flag with the global mode. The sprite is also set right after, because
        // the setter skips its visuals when the value does not change.
        TwoPlayerSelected = GC.twoPlayerMode;
        startBackground.sprite = TwoPlayerSelected ? startBackground2PSelected : startBackground1PSelected;

        // Hard uses its own portrait list. The names are joined with ", " for the header.
        var characters = difficulty == Difficulty.Hard
            ? character.portraitsHard
            : character.portraitsNormal;
        
        var fullText = "";
        for (int i = 0; i < characters.Length; i++)
        {
            if (i > 0)
            {
                fullText += ", ";
            }
            fullText += RDString.Get($"enum.Character.{characters[i]}");
        }
        characterName.text = fullText;

        var level = character.levels[difficulty];
        
        levelToGo = level.ToString();
        
        var levelNameKey = $"levelSelect.{level}";
        levelName.text = RDString.Get(levelNameKey).Replace('\n', ' '); 
        // Scripts in CJK languages and the reduced pixel font option shrink both header texts,
        // with best fit between 4 and 8.
        if (RDString.isCJK || Persistence.GetReducePixelFontUsage())
        {
            levelName.fontSize = 8;
            levelName.resizeTextForBestFit = true;
            levelName.resizeTextMinSize = 4;
            levelName.resizeTextMaxSize = 8;
            characterName.fontSize = 8;
            characterName.resizeTextForBestFit = true;
            characterName.resizeTextMinSize = 4;
            characterName.resizeTextMaxSize = 8;
        }

        // The portrait path comes from the first character's name, except for one level with a
        // fixed sprite name.
        var actualCharacter = characters[0].ToString();
        if (level == Level.AthleteTherapy)
        {
            actualCharacter = "Miner_trainer";
        }
        characterPortraitStatic.sprite = Resources.Load<Sprite>(CharacterSpritePath + actualCharacter);
        
        var sadLevel = character.levels[difficulty];
        var sadRank = Persistence.GetLevelRank(sadLevel);
        // Boss levels use a separate badge set. A rank with no texture hides the badge along with
        // the star and papyrus.
        var currentRanks = !character.isBossLevel ? normalRanks : bossRanks;
        var containsRank = currentRanks.ContainsKey(sadRank);
        rankContainer.SetActive(containsRank);
        
        if (containsRank)
        {
            rankRawImage.texture = currentRanks[sadRank];
            // Star shows for a normalized rank value of 4 or more. Papyrus shows only at exactly
            // 5, so a 5 shows both.
            var isStarWin = (int)sadRank.ToNormal() >= 4;
            star.SetActive(isStarWin);
            var isPapyrusWin = (int)sadRank.ToNormal() == 5;
            papyrus.SetActive(isPapyrusWin);
        }
        else
        {
            star.SetActive(false);
            papyrus.SetActive(false);
        }
        
        // Rewinds the strip and destroys the previous character's rows. The lists are cleared so
        // their indices start over together.
        RDUtils.LocalMoveY(creditsContainer, 0);
        currentCredit = 0;
        if (creditsElements != null)
        {
            foreach(var c in creditsElements)
            {
                Destroy(c);
            }
        }
        creditsElements = new List<GameObject>();
        creditStrings.Clear();
        links.Clear();

        // Each call sits left of ||, so every guest slot is instantiated even after one has
        // already succeeded.
        isGuestCreditShown = InstantiateGuest(metadata.guest1);
        isGuestCreditShown = InstantiateGuest(metadata.guest2) || isGuestCreditShown;
        isGuestCreditShown = InstantiateGuest(metadata.guest3) || isGuestCreditShown;
        isGuestCreditShown = InstantiateGuest(metadata.guest4) || isGuestCreditShown;
        upArrow.gameObject.SetActive(isGuestCreditShown);
        
        // The title clone goes last and gets a narration string but no link. The first auto-scroll
        // waits for twice the slide-in time.
        if (creditsElements.Count > 0)
        {
            //first is the levelname
            var title = Instantiate(levelName.gameObject, creditsContainer);
            creditStrings.Add(RDString.Get(levelNameKey).Replace('\n', ' '));
            creditsElements.Add(title);

            creditsTimer = screenAnimationSpeed * 2f;
        }

        //stop animation on previous speed setting
        speedSettings[currentLevelSpeedIndex].phoneScreen.SetActive(false);
        // Stops the animation of the entry that was active before the index is reassigned.
        switch (CurrentLevelSpeedName)
        {
            case LevelSpeed.Ice:
                speedSettingIce.Stop();
                break;
            case LevelSpeed.Chili:
                speedSettingChilli.Stop();
                break;
        }

        // Picks the index from the requested speed. The speed that index actually means comes from
        // that speedSettings entry's name.
        if (type == LevelSpeed.Chili)
        {
            currentLevelSpeedIndex = 0;
        }
        else if (type == LevelSpeed.Normal)
        {
            currentLevelSpeedIndex = 1;
        }
        else
        {
            currentLevelSpeedIndex = 2;
        }

        // Same disc move as ChangeLevelSpeed, but with no sound or narration.
        DOTween.Kill(speedDisc);
        speedDisc.DOAnchorPosX(speedSettings[currentLevelSpeedIndex].discXPos, 0.3f).SetEase(Ease.OutExpo).SetUpdate(true);
        
        speedSettings[currentLevelSpeedIndex].phoneScreen.SetActive(true);
        
        switch (CurrentLevelSpeedName)
        {
            case LevelSpeed.Ice:
                speedSettingIce.Play();
                break;
            case LevelSpeed.Chili:
                speedSettingChilli.Play();
                break;
        }
        
        //Description
        var passed = Persistence.GetStateFromLevel(level) == LevelState.Passed ? "passed" : "notPassed";
        // Description key is the level key plus passed or notPassed from saved state.
        var descripKey = levelNameKey + "." + passed;
        descriptionPixel.gameObject.SetActive(false);
        descriptionVector.gameObject.SetActive(false);
        // Exactly one description text ends up active. The narration below reads whichever one it
        // is.
        if (!RDString.isCJK && !Persistence.GetReducePixelFontUsage())
        {
            descriptionPixel.gameObject.SetActive(true);
            descriptionPixel.text = RDString.Get(descripKey);
        }
        else
        {
            descriptionVector.gameObject.SetActive(true);
            descriptionVector.font = RDString.currentFontPack.vectorFontAsset;
            descriptionVector.text = RDString.Get(descripKey);
            // CJK languages other than Japanese get size 8. Everything else gets 7.
            descriptionVector.fontSize = RDString.isCJK && RDString.language != SystemLanguage.Japanese ? 8 : 7;
            descriptionVector.lineSpacing = RDString.isCJK ? 0 : -15;
        }
        // For these two levels, the [bestScore] placeholder in both texts is replaced with the
        // saved score.
        if (level == Level.BeansHopper || level == Level.RhythmWeightlifter)
        {
            var laNoteScore = Persistence.GetLevelScore(level.ToString());
            descriptionPixel.text = descriptionPixel.text.Replace("[bestScore]", laNoteScore.ToString());
            descriptionVector.text = descriptionVector.text.Replace("[bestScore]", laNoteScore.ToString());
        }
        
        // known bpms
        var bpm = (difficulty == Difficulty.Normal) ? character.bpmNormal : character.bpmHard;
        // Sets the tempo from the character's bpm for the chosen difficulty.
        bpmManager.SetBpm(bpm, 0f);
        
        //set player mode
        canChangePlayerMode = levelPlayMode == LevelPlayMode.BothModes;
        // Single-mode levels force the mode and hide the arrows, and Update then ignores left and
        // right on Start.
        if (!canChangePlayerMode)
        {
            TwoPlayerSelected = levelPlayMode == LevelPlayMode.TwoPlayerOnly;
        }
        
        rightArrow.gameObject.SetActive(canChangePlayerMode);
        leftArrow.gameObject.SetActive(canChangePlayerMode);

        // Locks level select controls so its input does not act while this panel is open.
        if (levelSelect != null)
        {
            levelSelect.controlsAreLocked = true;
        }
        
        // Speed is hidden for two rank values and for four specific levels.
        var determineShowSpeed = (int)sadRank != -1 &&
                                 (int)sadRank != -2 && 
                                 level != Level.AthleteTherapy && 
                                 level != Level.RhythmWeightlifter &&
                                 level != Level.Montage &&
                                 level != Level.Montage2;
        ToggleSpeed(determineShowSpeed);
        // The selector frame only shows when there is more than one row to move between.
        selector.gameObject.SetActive(isSpeedOptionShown || isGuestCreditShown);

        // Glitches are switched off now and only started in the slide-in callback.
        var isBossLevel = GC.levelMetadata[level].type == LevelType.Boss;
        foreach (var sp in glitches)
        {
            sp.Stop();
            sp.gameObject.SetActive(false);
        }
        playGlitch = isBossLevel;
        // Pushes the next burst far into the future so Update cannot fire one before the slide-in
        // completes and sets a real timer.
        currentGlitchTimer = Time.time + 99999f;
        screenCrackImage.gameObject.SetActive(isBossLevel);
        
        foreach(var animation in animations )
        {
            animation.Play();
        }

        visible = true;
        
        DOTween.Kill(rectTransform);
        // The target y follows the camera size. With orthographicSize 135 it is -135 + 195 = 60.
        showY = -GetComponent<Canvas>().worldCamera.orthographicSize + 205f - 10f;
        // OutBack overshoots by showYOvershoot. The unscaled update keeps the slide running under
        // a paused time scale.
        rectTransform.DOLocalMoveY(showY, screenAnimationSpeed)
            .SetEase(Ease.OutBack, showYOvershoot)
            .SetUpdate(true)
            .OnComplete(() =>
        {
            // Re-checks playGlitch, since another Show may have changed it before this slide
            // finished.
            if (playGlitch)
            {
                foreach(var sp in glitches)
                {
                    sp.gameObject.SetActive(true);
                    sp.Play();
                }
                currentGlitchTimer = Time.time + UnityEngine.Random.Range(minGlichTimer, maxGlitchTimer);
            }

            // Only here does the panel accept a start press, and goingToLevel from an earlier
            // launch is cleared.
            goingToLevel = false;
            canGoToLevel = true;
        });
        
        // Counts the vertical menu rows for narration: Start plus each optional row.
        var numOfNarrationActions = 1;
        if (isSpeedOptionShown)
        {
            numOfNarrationActions++;
        }
        
        if (isGuestCreditShown)
        {
            numOfNarrationActions++;
        }
        
        Narration.Set(RDString.Get("narration.patientDetailsScreen"), ElementType.VerticalMenu, numOfNarrationActions);
        var firstCharacter = RDString.Get($"enum.Character.{characters[0]}");
        var passedKey = Persistence.GetLevelRank(level).passed ? "passed" : "notPassed";
        var patientQuote = RDString.Get($"levelSelect.{level}.patient.{passedKey}");
        var description = descriptionPixel.gameObject.activeSelf ? descriptionPixel.text : descriptionVector.text;
        

        var characterSelectedTitle = RDString.Get("narration.characterSelectedTitle").Replace("[playerMode]", playerModeNarration);
        
        var characterSelectedDescription = RDString.Get("narration.characterSelectedDescription");
        characterSelectedDescription = characterSelectedDescription.Replace("[characterName]", characterName.text);
        characterSelectedDescription = characterSelectedDescription.Replace("[description]", description);
        
        var characterSelectedQuote = "";
        // The quote is added only when the level select shows patient quotes and the quote is not
        // blank.
        if (levelSelect.patientQuote.enabled && !RDUtils.IsNullOrEmpty(patientQuote.Trim()))
        {
            characterSelectedQuote = RDString.Get("narration.characterSelectedQuote");
            characterSelectedQuote = characterSelectedQuote.Replace("[firstCharacterName]", firstCharacter);
            characterSelectedQuote = characterSelectedQuote.Replace("[patientQuote]", patientQuote);
        }
        
        // Same four hint variants as the player mode toggle in Update, chosen by the optional
        // rows.
        if (isSpeedOptionShown && isGuestCreditShown)
        {
            Narration.Say(characterSelectedTitle, NarrationCategory.Navigation, -1, -1, ElementType.None, null, characterSelectedDescription + characterSelectedQuote, false,
                NarrationActionName.Up,
                NarrationActionName.Up,
                NarrationActionName.Down,
                NarrationActionName.ForLevelSpeedSlider,
                NarrationActionName.Down,
                NarrationActionName.ForGuestCreditsList,
                NarrationActionName.ToClose
                );
        } 
        else if (isSpeedOptionShown)
        {
            Narration.Say(characterSelectedTitle, NarrationCategory.Navigation, -1, -1, ElementType.None, null, characterSelectedDescription + characterSelectedQuote, false,
                NarrationActionName.ToStart, 
                NarrationActionName.ToChangePlayerMode, 
                NarrationActionName.ForLevelSpeedSlider,
                NarrationActionName.ToClose
            );
        }
        else if (isGuestCreditShown)
        {
            Narration.Say(characterSelectedTitle, NarrationCategory.Navigation, -1, -1, ElementType.None, null, characterSelectedDescription + characterSelectedQuote, false,
                NarrationActionName.Up,
                NarrationActionName.ToChangePlayerMode,
                NarrationActionName.ForGuestCreditsList,
                NarrationActionName.ToClose
            );
        }
        else
        {
            Narration.Say(characterSelectedTitle, NarrationCategory.Navigation, -1, -1, ElementType.None, null, characterSelectedDescription + characterSelectedQuote, false,
                NarrationActionName.ToStart, 
                NarrationActionName.ToChangePlayerMode, 
                NarrationActionName.ToClose
                );
        }
    }

    /// <summary>
    /// Steps the credit strip by one 18-unit row, wrapping at both ends. Automatic steps take 0.5 s
    /// and manual ones 0.1 s, and manual steps also narrate. It resets the auto-scroll wait to 3
    /// seconds.
    /// </summary>
    private void ScrollCredits(bool forwards, bool manual = false)
    {
        if (creditsElements == null)
        {
            // this probably won't happen
            return;
        }
        if (creditsElements.Count == 0)
        {
            return;
        }

        // Going forward from the last row snaps the strip to 0 first. With 3 rows, currentCredit
        // goes 1, 2, 3, then snaps to 0 and steps to 1.
        if (forwards)
        {
            if (currentCredit >= creditsElements.Count)
            {
                RDUtils.LocalMoveY(creditsContainer, 0);
                currentCredit = 0;
            }
            currentCredit++;
        }
        else
        {
            // Going back from 0 snaps the strip to the end first. With 3 rows, the strip jumps to
            // 54 and currentCredit becomes 3, then steps to 2.
            if (currentCredit <= 0)
            {
                RDUtils.LocalMoveY(creditsContainer, creditsElements.Count * 18);
                currentCredit = creditsElements.Count;
            }
            currentCredit--;
        }
        
        // The target y is currentCredit × 18. The snap above hides the wrap behind the tween.
        var moveTime = manual ? 0.1f : 0.5f;
        creditsContainer.DOLocalMoveY(currentCredit * 18, moveTime).SetEase(Ease.Linear);
        
        if (manual)
        {
            NarrateGuestCredit();
        }

        creditsTimer = 3;
    }

    /// <summary>
    /// Moves the selector frame to a row and updates sprites, arrows, narration and container
    /// height. It returns at once if that row is already selected.
    /// </summary>
    private void ChangeSelectedOption(SelectorPosition option, bool playSound = true)
    {
        if (currentSelected == option)
        {
            return;
        }

        RectTransform newSelected;
        switch (option)
        {
            case SelectorPosition.GuestCredits:
                newSelected = guestCredits;
                break;
            case SelectorPosition.Start:
                newSelected = start;
                break;
            case SelectorPosition.Speed:
                newSelected = speed;
                break;
            default:
                newSelected = start;
                break;
        }

        // Frames the target with a 2-unit margin on each side, so the size grows by 4.
        selector.position = new Vector2(newSelected.position.x-2f, newSelected.position.y+2f);
        selector.sizeDelta = new Vector2(newSelected.sizeDelta.x + 4f, newSelected.sizeDelta.y + 4f);
        // Reparents with world position kept, so the frame stays put now but then moves with the
        // credits row or the scrolling container.
        selector.SetParent(option == SelectorPosition.GuestCredits ? guestCredits : scrollableContainer, true);
        currentSelected = option;

        // Up and down hint arrows only show on Start, and only toward rows that exist.
        downArrow.SetActive(currentSelected == SelectorPosition.Start && isSpeedOptionShown);
        upArrow.SetActive(currentSelected == SelectorPosition.Start && isGuestCreditShown);

        if (currentSelected == SelectorPosition.Start)
        {
            startBackground.sprite = TwoPlayerSelected ? startBackground2PSelected : startBackground1PSelected;
            leftArrowImage.sprite = leftArrow2PSprite;
            rightArrowImage.sprite = leftArrow2PSprite;
            speedBackground.sprite = speedIdle;

            var startSelectedTitle = RDString.Get("narration.characterSelectedTitle").Replace("[playerMode]", playerModeNarration);

            // With neither optional row, Start gets no narration here.
            if (isSpeedOptionShown && isGuestCreditShown)
            {
                Narration.Say(startSelectedTitle, NarrationCategory.Navigation, false,
                    NarrationActionName.Down,
                    NarrationActionName.Down | NarrationActionName.Repeat,
                    NarrationActionName.Down,
                    NarrationActionName.ForLevelSpeedSlider,
                    NarrationActionName.Down,
                    NarrationActionName.ForGuestCreditsList
                );
            } 
            else if (isSpeedOptionShown)
            {
                Narration.Say(startSelectedTitle, NarrationCategory.Navigation, false,
                    NarrationActionName.ToChangePlayerMode, 
                    NarrationActionName.ForLevelSpeedSlider,
                    NarrationActionName.ToClose
                );
            }
            else if (isGuestCreditShown)
            {
                Narration.Say(startSelectedTitle, NarrationCategory.Navigation, false,
                    NarrationActionName.Down | NarrationActionName.Repeat,
                    NarrationActionName.Down | NarrationActionName.Repeat,
                    NarrationActionName.ToClose
                );
            }
        }
        else if (currentSelected == SelectorPosition.Speed)
        {
            startBackground.sprite = TwoPlayerSelected ? startBackground2PIdle : startBackground1PIdle;
            leftArrowImage.sprite = leftArrow1PSprite;
            rightArrowImage.sprite = leftArrow1PSprite;
            speedBackground.sprite = speedSelected;
            Narration.Say(RDString.Get("narration.levelSpeedSlider").Replace("[speed]", RDString.Get($"narration.{CurrentLevelSpeedName}")), NarrationCategory.Navigation, false,
                NarrationActionName.ToChangeHorizontal, 
                NarrationActionName.ToGoBack, 
                NarrationActionName.ForColor
            );
        }
        else if (currentSelected == SelectorPosition.GuestCredits)
        {
            startBackground.sprite = TwoPlayerSelected ? startBackground2PIdle : startBackground1PIdle;
            // Announces the credits as a horizontal list whose size is the row count, then reads
            // the row in view.
            Narration.Set(RDString.Get("narration.levelGuestCredits"), ElementType.HorizontalList, creditsElements.Count);
            NarrateGuestCredit();
        }
        
        if (playSound)
        {
            scnLevelSelect.LevelSelectPlaySound("sndPagerCursorMove");
        }

        // The container moves to its max height only when Speed is selected, so the slider row
        // comes into view.
        var newHeight = currentSelected == SelectorPosition.Speed
            ? scrollContainerMaxHeight
            : scrollContainerMinHeight;
        DOTween.Kill(scrollableContainer);
        scrollableContainer.DOAnchorPosY(newHeight, scrollContainerAnimDuration).SetEase(scrollContainerEase);
    }

    /// <summary>
    /// Slides the panel down and disables launching and mode changes. It stops glitches and
    /// animations, then invokes onComplete. A second call while hidden does nothing, and onComplete
    /// is not invoked then.
    /// </summary>
    public void Hide(Action onComplete = null)
    {
        if (!visible)
        {
            return;
        }
        // Returns the camera to the x recorded in Show, unless Show stored the sentinel.
        if (characterCamXPos != float.MinValue)
        {
            DOTween.Kill(levelSelect.cameraObject.transform);
            levelSelect.camMoveXTween = levelSelect.cameraObject.transform.DOLocalMoveX(characterCamXPos, 0.5f);
        }
        
        visible = false;
        // Cleared before the tween, so input during the slide-down cannot toggle the mode or
        // launch the level.
        canChangePlayerMode = false;
        canGoToLevel = false;
        
        DOTween.Kill(rectTransform);
        // Hidden y is one camera size below, matching the value Show's target is built from.
        hideY = -GetComponent<Canvas>().worldCamera.orthographicSize;

        HideRequiredController();
        
        // Hiding takes a fifth of the show duration. Cleanup and the callback wait for the tween
        // to finish.
        rectTransform.DOLocalMoveY(hideY, screenAnimationSpeed * 0.2f).SetEase(Ease.InQuad).SetUpdate(true).OnComplete(() =>
        {
            foreach(var sp in glitches)
            {
                sp.Stop();
            }
            foreach(var animation in animations )
            {
                animation.Stop();
            }

            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Does nothing when the tablet field holds no reference. The same applies to the two methods
    /// below.
    /// </summary>
    public void ShowRequiredController()
    {
        requiredControllerTablet?.Show(screenAnimationSpeed, 0f, true);
    }

    public void HideRequiredController()
    {
        requiredControllerTablet?.Hide(screenAnimationSpeed * 0.2f);
    }

    public void HighlightRequiredController()
    {
        requiredControllerTablet?.HighlightRequiredController();
    }

    /// <summary>
    /// Sets the flag that Update and ChangeSelectedOption use for the lower row bound and for
    /// narration.
    /// </summary>
    public void ToggleSpeed(bool show)
    {
        isSpeedOptionShown = show;
        downArrow.SetActive(show);
        speed.gameObject.SetActive(show);
    }

    /// <summary>
    /// Reads the credit row in view. A row with a link is announced as a Link element with a
    /// confirm hint first, and Say gets an empty string. Other rows are spoken as plain text.
    /// </summary>
    private void NarrateGuestCredit()
    {
        // Same index as currentLinkID: one behind currentCredit, wrapping to the last row.
        var linkId = (currentCredit + creditsElements.Count - 1) % creditsElements.Count;
        if (creditStrings[linkId] != null)
        {
            var actionNames = new List<NarrationActionName>()
            {
                NarrationActionName.ToChangeValue, 
                NarrationActionName.ForStartButtonDown, 
                NarrationActionName.ToClose
            };
            var guestCreditNarration = string.Empty;
            if (currentLinkIsValid)
            {
                Narration.Set(creditStrings[linkId], -1, -1, ElementType.Link);
                actionNames.Insert(0, NarrationActionName.ToConfirm);
            }
            else
            {
                guestCreditNarration = creditStrings[linkId];
            }
            Narration.Say(guestCreditNarration, NarrationCategory.Navigation, interrupt: false, actionNames.ToArray());
        } 
    }

    /// <summary>
    /// Starts the level select sequence for levelToGo from the last Show. Unlike the start press in
    /// Update, it does not set goingToLevel or scnGame.levelSpeed.
    /// </summary>
    public void GoToLevel()
    {
        levelSelect.GoToLevelSequence(levelToGo);
    }
}
