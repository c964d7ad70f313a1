/*
 * Builds and runs one page of the pause menu. It turns a list of PauseMenuContentData entries into
 * rows of buttons, icons and value arrows. When the mode uses categories, the rows are split into
 * several Category pages that share one category-selector row at the top and slide in and out
 * sideways. The CurrentContentIndex setter is the hub of navigation: it skips hidden rows, plays
 * the cursor sound, scrolls, moves the highlight, refreshes the level-detail panel and narrates.
 * Confirming a row runs the SelectContent coroutine, which locks input, waits briefly and then
 * performs the row's action, often asking the parent RDPauseMenu to change mode or scene.
 * Initialize must run before Show or any index change, because the categories and dictionaries
 * that every other member reads through CurrentCategory are built there.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RDLevelEditor;

/// <summary>
/// One mode panel owned by an RDPauseMenu (parentPauseMenu); the parent decides which mode is
/// current and this panel compares against parentPauseMenu.currentModeName before narrating or
/// updating the level detail.
/// </summary>
public class PauseMenuMode : RDBase
{
    /// <summary>
    /// Duration in seconds of the sideways slide used by Show, Hide and ChangeCategory, all run on
    /// unscaled time so they still play while the game is paused.
    /// </summary>
    public const float ChangeModeAnimationDuration = 0.1f;
    const Ease ChangeModeAnimationEase = Ease.OutExpo;
    /// <summary>
    /// Rows at index 3 or less keep the scrollbar at the top; rows within the last three active
    /// rows pin it to the bottom; rows in between interpolate (see the CurrentContentIndex setter).
    /// </summary>
    const int MinContentIndexToScroll = 3;
    /// <summary>
    /// Used both for the highlight rectangle's slide and for the scrollbar tween, so the two arrive
    /// together.
    /// </summary>
    public const float SelectedContentAnimDuration = 0.2f;
    const string DogModeSound = "sndDogToy";
    /// <summary>
    /// The pressed colour fades back over this time, and SelectContent waits the same time before
    /// running the row's action.
    /// </summary>
    const float SelectedContentPressedDuration = 0.2f;

    /// <summary>
    /// One-shot flag: setting it to false silences the cursor sound for the next index change only,
    /// because the setter sets it back to true whenever it skips the sound.
    /// </summary>
    [NonSerialized] public bool changeIndexWithSound;

    [NonSerialized] public float modeWidth;
    [NonSerialized] public RectTransform rectTransform;
    [NonSerialized] public RDPauseMenu parentPauseMenu;
    /// <summary>
    /// When true, the next index change snaps the scrollbar and highlight instead of tweening;
    /// MoveSelectedContentRect clears it on its instant path, so it is consumed once.
    /// </summary>
    [NonSerialized] public bool moveSelectorInstantly;
    /// <summary>
    /// Mode that Back returns to; PauseModeName.Default makes Back hide the whole pause menu
    /// instead.
    /// </summary>
    [NonSerialized] public PauseModeName lastModeName;
    /// <summary>
    /// Maps every created Text to its localization key so Show can re-localize all labels after a
    /// language change; the title entry is special-cased in Show to use the current category's key.
    /// </summary>
    [NonSerialized] public Dictionary<Text, string> textsKeysDict;

    [NonSerialized] public List<Category> categories;
    /// <summary>
    /// Every property that reads contentsDataList, contentsDict or contentArrowsDict goes through
    /// this index. Initialize increments it while building so SetupCategory registers rows into the
    /// category being built, then resets it to 0.
    /// </summary>
    [NonSerialized] public int currentCategoryIndex; // We start with DefaultCategory to generate all the modes
    /// <summary>
    /// Count of rows hidden by CheckButtonsVisibility; narration subtracts it so the spoken "n of
    /// m" counts only visible rows.
    /// </summary>
    [NonSerialized] public int hiddenContent;
    /// <summary>
    /// One-shot flag: the next SayCurrentContent call returns silently and clears it.
    /// </summary>
    [NonSerialized] public bool skipNarration;

    public RectTransform contentContainer;
    public RectTransform separatorContainer;
    public RectTransform selectedContent;
    public GameObject contentPrefab;
    public GameObject contentArrowsPrefab;
    public GameObject contentCategorySelectorPrefab;
    public GameObject separatorPrefab;
    public Image selectedContentImage;
    public Sprite modeChangerArrow;
    public Text titleText;
    public Color selectedContentDefaultColor;
    public Color selectedContentPressedColor;
    public Scrollbar verticalScrollbar;
    public ScrollRect scrollRect;
    public RectTransform scrollRectContainer;

    /// <summary>
    /// Index into the current category's contentsDataList; with categories, index 0 is always the
    /// shared CategorySelector entry.
    /// </summary>
    int _currentContentIndex;
    PauseModeName modeName;
    /// <summary>
    /// References to rows whose visibility depends on level or setup state; SetupCategory fills
    /// them and CheckButtonsVisibility toggles them. The Dog_ variants share the same fields as
    /// their normal counterparts.
    /// </summary>
    GameObject skip;
    GameObject restart;
    GameObject restartFromCheckpoint;
    GameObject quit;
    GameObject windowMovement;
    GameObject streamerMode;
    bool usesLevelDetail;
    /// <summary>
    /// Kept so a new scroll tween can kill the previous one before starting.
    /// </summary>
    TweenerCore<float, float, FloatOptions> scrollbarTween;
    PauseModeCategorySelector categorySelector;
    /// <summary>
    /// Separators are shared by all categories; SetupCategory only adds one when a category has
    /// more rows than any earlier one.
    /// </summary>
    List<GameObject> separators;
    GameObject categorySelectorContainer;
    int lastIndex;

    public float ScrollbarValue { get { return verticalScrollbar.value; } set { verticalScrollbar.value = value; } }
    /// <summary>
    /// Setting the index to one step above or below the current one moves the cursor, wrapping
    /// around and passing over inactive rows. Any other value is assigned directly. After the move,
    /// the setter updates sound, scroll, highlight, level detail and narration in that order.
    /// </summary>
    public int CurrentContentIndex
    {
        get
        {
            return _currentContentIndex;
        }
        set
        {
            // Recorded before the move so the end of the setter can tell whether the index
            // actually changed and skip re-narrating the same row.
            lastIndex = CurrentContentIndex;
            // If the content has a categories, deselect item and return icons to normal state
            if (CurrentContentArrows != null && CurrentContentArrows.canChangeContentValue && usesLevelDetail && CurrentContentArrows.contentData.needsConfirmation)
            {
                // Runs on the row being left, before the index changes, so the row's arrows go
                // back to the state built from its contentData.
                CurrentContentArrows.Initialize(this, CurrentContentArrows.contentData);
            }

            // Leaving the selector row dims every category icon except the current one
            // (SetCategoriesIcon(false) skips currentCategoryIndex).
            if (contentsDataList[CurrentContentIndex].name == PauseContentName.CategorySelector)
            {
                SetCategoriesIcon(false);
            }

            // A difference of 1 means moving up one row and -1 means moving down one row; for
            // example, current 2 and value 3 gives -1, so the loop adds 1 per step.
            int difference = CurrentContentIndex - value; // To determine the future condition
            if (difference == 1 || difference == -1)
            {
                PauseContentName data_name;
                GameObject content;
                do
                {
                    // Steps one row at a time with wraparound: with 5 rows, stepping down from 4
                    // gives 5, which wraps to 0; stepping up from 0 gives -1, which wraps to 4.
                    _currentContentIndex -= difference;

                    if (CurrentContentIndex > contentsDataList.Count - 1)
                    {
                        _currentContentIndex = 0;
                    }
                    else if (CurrentContentIndex < 0)
                    {
                        _currentContentIndex = contentsDataList.Count - 1;
                    }

                    data_name = CurrentContentData.name;
                    content = contentsDict[data_name];
                }
                while (!content.activeSelf);
            }
            else
            {
                // Direct jumps, such as a forced index from SelectContent, are taken as given
                // without checking whether that row is active.
                _currentContentIndex = value;
            }

            if (contentsDataList[CurrentContentIndex].name == PauseContentName.CategorySelector)
            {
                SetCategoriesIcon(true);
            }

            // Show glitch animation if cannot change value
            if (CurrentContentArrows != null && !CurrentContentArrows.canChangeContentValue)
            {
                // The disabled icon is shown only the first time a locked row is reached, while
                // the glitch animation plays on every arrival.
                if (!CurrentContentArrows.showedGlitchOnce)
                {
                    CurrentContentArrows.showedGlitchOnce = true;
                    CurrentContentArrows.ShowDisabledIcon();
                }

                CurrentContentArrows.PlayGlitchAnimation();
            }

            if (changeIndexWithSound)
            {
                // The selector row plays its category's sound plus a fixed +4 semitone cursor
                // blip; other rows are pitched by position.
                if (CurrentContentData.name == PauseContentName.CategorySelector)
                {
                    PlayCategorySFX(CurrentCategory.modeName);
                    scrConductor.PlayImmediatelyIgnoringTimeScale(
                        "sndPagerCursorMove",
                        1,
                        RDUtils.GetMixerGroup("PauseMenu"),
                        RDUtils.PitchSemitonesToPercent(4)
                        );
                }
                else
                {
                    // Pitch falls linearly from +4 semitones at index 0 to -6 at the last index;
                    // with 6 rows, index 5 gives 4 - 10*5/5 = -6 and index 2 gives 4 - 4 = 0.
                    scrConductor.PlayImmediatelyIgnoringTimeScale(
                        "sndPagerCursorMove",
                        1,
                        RDUtils.GetMixerGroup("PauseMenu"),
                        RDUtils.PitchSemitonesToPercent(4f - 10f * CurrentContentIndex / (contentsDataList.Count - 1))
                        );
                }
            }
            else
            {
                // Sound was suppressed for this change, so the one-shot flag is restored for the
                // next one.
                changeIndexWithSound = true;
            }

            // Example with 12 active rows: scrollIndex is 9. Indexes 0 to 3 keep 1 (top), index 9
            // or more gives 0 (bottom), and index 6 gives 1 - (6-3)/(9-3) = 0.5.
            int scrollIndex = CurrentActiveContentsLength - MinContentIndexToScroll;
            float scrollbarValue = 1;

            if (CurrentContentIndex >= scrollIndex)
            {
                scrollbarValue = 0;
            }
            else if (CurrentContentIndex > MinContentIndexToScroll)
            {
                int contentScrollIndex = CurrentContentIndex - MinContentIndexToScroll;
                int lengthScrollIndex = scrollIndex - MinContentIndexToScroll;
                scrollbarValue = 1 - contentScrollIndex / (float)lengthScrollIndex;
            }

            // Scroll Content
            if (scrollbarTween != null)
            {
                // Kills any running scroll tween so two tweens never drive the scrollbar at once.
                scrollbarTween.Kill();
            }

            if (moveSelectorInstantly)
            {
                ScrollbarValue = scrollbarValue;
            }
            else
            {
                // SetUpdate(true) makes the tween run on unscaled time, so scrolling still
                // animates while the game is paused.
                scrollbarTween = DOTween.To(
                    () => ScrollbarValue,
                    x => ScrollbarValue = x,
                    scrollbarValue,
                    SelectedContentAnimDuration)
                    .SetEase(ChangeModeAnimationEase)
                    .SetUpdate(true);
            }


            // Selected Content for level detail
            MoveSelectedContentRect(CurrentContentData.name, moveSelectorInstantly);
            // Returns early unless this mode uses level detail and is the mode currently shown.
            PrepareDataToUpdateLevelDetail();

            // Only a real move on the visible mode refreshes visibility and narrates; the position
            // is 1-based and the total excludes hidden rows.
            if (lastIndex != CurrentContentIndex && parentPauseMenu.currentModeName == modeName)
            {
                CheckButtonsVisibility();
                SayCurrentContent(CurrentContentData, CurrentContentIndex + 1, contentsDataList.Count - hiddenContent);
            }
        }
    }
    /// <summary>
    /// Counts active rows in the current page. With categories it counts the current category
    /// container's active children and adds one for the shared selector, which lives outside that
    /// container; for example, 6 active rows give 7. Without categories it counts every active
    /// child of contentContainer.
    /// </summary>
    public int CurrentActiveContentsLength
    {
        get
        {
            int result = 0;

            if (categories.Count > 1)
            {
                foreach (Transform content in CurrentCategory.container)
                {
                    if (content.gameObject.activeSelf)
                    {
                        result++;
                    }
                }

                result += 1; // Category Selector
            }
            else
            {
                foreach (Transform content in contentContainer)
                {
                    if (content.gameObject.activeSelf)
                    {
                        result++;
                    }
                }
            }

            return result;
        }
    }
    PauseMenuContentData CurrentContentData
    {
        get
        {
            return contentsDataList[CurrentContentIndex]; 
        }
    }
    /// <summary>
    /// Returns null for rows that have no value arrows (plain buttons, mode changers and the
    /// category selector), so callers must null-check.
    /// </summary>
    PauseModeContentArrows CurrentContentArrows
    {
        get
        {
            if (!contentArrowsDict.ContainsKey(CurrentContentData.name))
            {
                return null;
            }

            return contentArrowsDict[CurrentContentData.name];
        }
    }
    /// <summary>
    /// The setter replaces the category object at the current index; the three list and dictionary
    /// properties below then read from the new object.
    /// </summary>
    public Category CurrentCategory
    {
        get
        {
            return categories[currentCategoryIndex];
        }
        set
        {
            categories[currentCategoryIndex] = value;
        }
    } 

    /// <summary>
    /// These forward to the current category, so changing currentCategoryIndex silently redirects
    /// every lookup in this class.
    /// </summary>
    public List<PauseMenuContentData> contentsDataList { get { return CurrentCategory.contentsDataList; } }
    public Dictionary<PauseContentName, GameObject> contentsDict { get { return CurrentCategory.contentsDict; } }
    public Dictionary<PauseContentName, PauseModeContentArrows> contentArrowsDict { get { return CurrentCategory.contentArrowsDict; } } 
    
    /// <summary>
    /// Lets Show snap the highlight to the first row only on the first showing.
    /// </summary>
    bool firstTimeBeingShown = true;
    /// <summary>
    /// Row height in UI units; layout, highlight size, separator spacing and scroll size are all
    /// multiples of it.
    /// </summary>
    const float ContentHeight = 20;
    const float SeparatorHeight = 1;
    const float CategoryIconSize = 16;
    const float ModeChangerArrowSize = 7;

    private void Awake()
    {
        firstTimeBeingShown = true;
    }

    /// <summary>
    /// The cursor sound is on by default; later changes only turn it off for one move at a time.
    /// </summary>
    private void Start()
    {
        changeIndexWithSound = true;
    }

    /// <summary>
    /// Re-checks row visibility each time the panel is enabled, since level state such as
    /// checkpoints can change between showings.
    /// </summary>
    private void OnEnable()
    {
        CheckButtonsVisibility();
    }
    /// <summary>
    /// Recomputes hiddenContent from zero and shows or hides the state-dependent rows. Only the
    /// Game, DogMode and FirstTimeSetup modes have such rows; a row is counted as hidden only if it
    /// exists in this mode, which is why each count checks the field for null.
    /// </summary>
    void CheckButtonsVisibility()
    {
        hiddenContent = 0;

        if (modeName == PauseModeName.Game || modeName == PauseModeName.DogMode)
        {
            // Without a current level nothing is toggled, so skip, restart and quit keep their
            // previous active state.
            if (game?.currentLevel != null)
            {
                skip?.SetActive(game.levelIsSkippable);
                if (!game.levelIsSkippable && skip != null)
                {
                    hiddenContent++;
                }

                restart?.SetActive(game.levelIsRestartable);
                if (!game.levelIsRestartable && restart != null)
                {
                    hiddenContent++;
                }

                quit?.SetActive(game.levelIsQuittable);
                if (!game.levelIsQuittable && quit != null)
                {
                    hiddenContent++;
                }

                // Restart From Checkpoint
                bool setActive = false;
                // The checkpoint row shows only when there are checkpoints and conductor.barNumber
                // is greater than the last entry of checkpointBarsDesc; for example, with [40, 20]
                // it shows from bar 21 on. A null or empty array hides it.
                int[] checkpoints = game.currentLevel.checkpointBarsDesc;
                if (checkpoints != null && checkpoints.Length > 0)
                {
                    setActive = conductor.barNumber > checkpoints[checkpoints.Length - 1];
                }

                restartFromCheckpoint?.SetActive(setActive);
                if (!setActive && restartFromCheckpoint != null)
                {
                    hiddenContent++;
                }
            }
        }
        
        // With console window movement both rows are hidden (two counted). Otherwise exactly one
        // of the pair shows: streamer mode when first-time setup is not forced, window movement
        // when it is, so one is always counted as hidden.
        if (modeName == PauseModeName.FirstTimeSetup)
        {
            if (PauseMenuContentData.usesConsoleWindowMovement)
            {
                streamerMode?.SetActive(false);
                hiddenContent++;

                windowMovement?.SetActive(false);
                hiddenContent++;
            }
            else
            {
                bool windoMovementActive = !Persistence.GetForceFirstTimeSetup();
                streamerMode?.SetActive(windoMovementActive);
                windowMovement?.SetActive(!windoMovementActive);
                hiddenContent++;
            }
        }
    }

    /// <summary>
    /// Builds the whole mode from data, and must be called once before use. Without categories, all
    /// rows go into contentContainer as a single category. With categories, a default category
    /// holds the selector plus every non-ModeChanger row, and each ModeChanger row becomes its own
    /// category built from its target mode's contents; the ModeChanger rows themselves are not
    /// shown as rows.
    /// </summary>
    public void Initialize(RDPauseMenu mainPauseMenu, PauseMenuModeData modeData, PauseMenuData pauseMenuData)
    {
        separators = new List<GameObject>();
        textsKeysDict = new Dictionary<Text, string>();
        parentPauseMenu = mainPauseMenu;
        modeName = modeData.name;
        usesLevelDetail = modeData.useLevelDetail;
        name = modeName.ToString();
        rectTransform = GetComponent<RectTransform>();
        modeWidth = rectTransform.sizeDelta.x;
        selectedContent.sizeDelta = new Vector2(modeWidth, ContentHeight);
        VerticalLayoutGroup separatorContainerLayoutGroup = separatorContainer.GetComponent<VerticalLayoutGroup>();
        // A padding of 19 and a spacing of 19 between 1-unit separators place one separator at the
        // bottom of each 20-unit row: at 19, then 39, 59 and so on.
        separatorContainerLayoutGroup.padding.top = Mathf.FloorToInt(ContentHeight - 1);
        separatorContainerLayoutGroup.spacing = ContentHeight - 1;

        categories = new List<Category>();
        List<PauseMenuContentData> modeContentsData = pauseMenuData.GetModeContents(modeName);
        string localizationKey = modeData.localizedText;

        // Add all the content and subcontent of this mode
        if (!modeData.useCategories)
        {
            // The same list object is passed to the Category and to SetupCategory, so the removals
            // done by RemoveSteamDeckOptions on the category's list also apply to the rows built
            // here.
            Category category = new Category(modeData.name, modeData.localizedText, modeContentsData);
            RemoveSteamDeckOptions(category.contentsDataList);
            categories.Add(category);
            SetupCategory(category.modeName, contentContainer, modeContentsData);
        }
        else
        {
            // Setup Selector
            PauseMenuContentData categorySelectorData = new PauseMenuContentData();
            // One selector data object is shared by every category's list, always at index 0.
            categorySelectorData.name = PauseContentName.CategorySelector;

            // Add a category selector at start of every category
            List<PauseMenuContentData> defaultCategoryContents = new List<PauseMenuContentData>
            {
                categorySelectorData
            };
            List<PauseMenuContentData> modeChangers = new List<PauseMenuContentData>();
            foreach (PauseMenuContentData contentData in modeContentsData)
            {
                if (contentData.valueType == PauseContentValueType.ModeChanger)
                    modeChangers.Add(contentData);
                else 
                    defaultCategoryContents.Add(contentData);
            }

            Category defaultCategory = new Category(PauseModeName.DefaultCategory, modeData.defaultCategoryLocalizationKey, defaultCategoryContents);
            categories.Add(defaultCategory);

            foreach (PauseMenuContentData modeChanger in modeChangers)
            {
                PauseModeName categoryModeName = modeChanger.targetMode;
                List<PauseMenuContentData> categoryData = pauseMenuData.GetModeContents(categoryModeName);
                // Inserting at 0 keeps the rule that every category's first entry is the selector.
                categoryData.Insert(0, categorySelectorData);

                // Each category's title comes from the localizedText of the mode that the
                // ModeChanger points to.
                string categoryLocalizationKey = Array.Find(pauseMenuData.modes, (PauseMenuModeData mode) => mode.name == categoryModeName).localizedText;

                Category category = new Category(categoryModeName, categoryLocalizationKey, categoryData);
                categories.Add(category);
            }

            // Only one selector object exists. It is parented to contentContainer, outside any
            // category container, and added to each category's contentsDict below, so lookups by
            // name find it whichever category is current.
            categorySelectorContainer = Instantiate(contentCategorySelectorPrefab, contentContainer);
            categorySelector = categorySelectorContainer.GetComponent<PauseModeCategorySelector>();
            categorySelector.Initialize(modeWidth, ContentHeight, this);

            // Setup each category
            foreach (Category category in categories)
            {
                RemoveSteamDeckOptions(category.contentsDataList);
                category.contentsDict.Add(PauseContentName.CategorySelector, categorySelectorContainer);

                // Category Selector Icons
                PauseModeName categoryModeName = category.modeName == PauseModeName.DefaultCategory ? modeName : category.modeName;
                PauseMenuModeData modeData2 = Array.Find(pauseMenuData.modes, (PauseMenuModeData mode) => mode.name == categoryModeName);

                GameObject icon = new GameObject($"{categoryModeName} Icon", new Type[] { typeof(Image) });
                icon.transform.SetParent(categorySelector.layoutRect, false);
                RectTransform iconRect = icon.GetOrAddComponent<RectTransform>();
                iconRect.sizeDelta = new Vector2(CategoryIconSize, CategoryIconSize);
                iconRect.anchoredPosition3D = iconRect.anchoredPosition3D.WithZ(0);
                category.icon = icon.GetComponent<Image>();
                category.icon.sprite = modeData2.categoryIcon;
                category.icon.preserveAspect = true;
                category.iconShadow = icon.AddComponent<Shadow>();
                category.iconShadow.effectDistance = new Vector2(0, -1);
                category.iconShadow.effectColor = Color.black.WithAlpha(0.2f);

                // Clicking a category icon switches category without the cursor blip;
                // ChangeCategory plays its own category sound.
                Button button = icon.AddComponent<Button>();
                button.onClick.AddListener(() =>
                { 
                    changeIndexWithSound = false;
                    ChangeCategory(category.modeName);
                });
            }

            // Holds one container per category; only the current one sits at x = 0, and the others
            // wait off to the side.
            RectTransform categoriesContainer = new GameObject("Categories Container").GetOrAddComponent<RectTransform>();
            categoriesContainer.SetParent(contentContainer, false);
            categoriesContainer.anchoredPosition3D = categoriesContainer.anchoredPosition3D.WithZ(0);
            categoriesContainer.sizeDelta = new Vector2(modeWidth, ContentHeight);

            foreach (Category category in categories)
            {
                GameObject categoryContainer = new GameObject($"{category.modeName} Container", new Type[] { typeof(VerticalLayoutGroup) });
                RectTransform categoryContainerRect = categoryContainer.GetOrAddComponent<RectTransform>();
                category.container = categoryContainerRect;
                categoryContainerRect.SetParent(categoriesContainer, false);
                categoryContainerRect.anchorMax = Vector2.up;
                categoryContainerRect.anchorMin = Vector2.up;
                categoryContainerRect.pivot = Vector2.up;
                // Every category container starts one panel width to the right (x = modeWidth),
                // out of view; the first one is brought to 0 after the loop.
                categoryContainerRect.anchoredPosition3D = new Vector3(modeWidth, ContentHeight);
                // Height is rows times 20, and the count includes the selector entry; for example,
                // 8 entries give 160.
                categoryContainerRect.sizeDelta = new Vector2(modeWidth, ContentHeight * category.contentsDataList.Count);
                VerticalLayoutGroup layoutGroup = categoryContainer.GetComponent<VerticalLayoutGroup>();
                layoutGroup.padding.top = 20;

                // SetupCategory writes into CurrentCategory, which equals this category because
                // currentCategoryIndex is advanced in step with the loop.
                SetupCategory(category.modeName, categoryContainer.transform, category.contentsDataList);
                currentCategoryIndex++;
            }

            currentCategoryIndex = 0;
            // Only the first category is moved into view; the others stay parked at x = modeWidth
            // until ChangeCategory slides them in.
            CurrentCategory.container.anchoredPosition = CurrentCategory.container.anchoredPosition.WithX(0);

            localizationKey = CurrentCategory.localizationKey;
        }


        CheckButtonsVisibility();
        // The title is registered like the row labels so Show re-localizes it, using the current
        // category's key at that time.
        textsKeysDict.Add(titleText, localizationKey);
        titleText.text = RDString.Get(localizationKey);
        CheckCJKText(titleText);
    }

    /// <summary>
    /// Filters the given list in place, so callers see the removals. The first filter drops
    /// Resolution, Fullscreen and VSync only when all three device and mode flags are true. The
    /// second drops ForceDesktopFeatureSet unless the device flag is set and the active scene is
    /// scnMenu.
    /// </summary>
    static void RemoveSteamDeckOptions(List<PauseMenuContentData> data)
    {
        // https://partner.steamgames.com/doc/steamdeck/responsive#7
        // https://partner.steamgames.com/doc/steamdeck/customize#3
        if (debugSettings.RunningOnSteamDeck && SteamIntegration.IsSteamInBigPictureMode && scnBase.isSteamDeck)
        {
            data.RemoveAll((PauseMenuContentData contentData) =>
            {
                PauseContentName name = contentData.name;
                return name == PauseContentName.Resolution || name == PauseContentName.Fullscreen || name == PauseContentName.VSync;
            });
        }

        // https://partner.steamgames.com/doc/steamdeck/recommendations#directxhlsl
        if (!debugSettings.RunningOnSteamDeck || SceneManager.GetActiveScene().name != Scenes.scnMenu)
        {
            data.RemoveAll((PauseMenuContentData contentData) => contentData.name == PauseContentName.ForceDesktopFeatureSet);
        }
    }

    /// <summary>
    /// Creates one row object per data entry, skipping the selector. Each row is registered by name
    /// in CurrentCategory's dictionaries, so currentCategoryIndex must point at the target
    /// category, and a repeated name would make Dictionary.Add throw. Label width starts at
    /// modeWidth - 4 at x = 3 and shrinks for each icon and arrow added; a separator is created
    /// only when this category has more rows than the existing separators.
    /// </summary>
    void SetupCategory(PauseModeName categoryName, Transform categoryContainer, List<PauseMenuContentData> modeContentsData)
    {
        int currentSeparatorIndex = 0;
        foreach (PauseMenuContentData contentData in modeContentsData)
        {
            // Some contents must be unique, like the Category Selector. This will set them up only once per mode instead of for each category.
            if (contentData.name == PauseContentName.CategorySelector)
            {
                continue;
            }

            GameObject content = Instantiate(contentPrefab, categoryContainer);
            content.name = contentData.name.ToString();
            RectTransform contentRect = content.GetComponent<RectTransform>();
            contentRect.sizeDelta = new Vector2(modeWidth, ContentHeight);
            CurrentCategory.contentsDict.Add(contentData.name, content);

            Text contentText = content.GetComponentInChildren<Text>();
            RectTransform contentTextRect = contentText.GetComponent<RectTransform>();

            // Labels come from "pauseMenu." plus the enum name, the same key narration uses for
            // the row name.
            string textKey = "pauseMenu." + contentData.name.ToString();
            textsKeysDict.Add(contentText, textKey);
            contentText.text = RDString.Get(textKey);
            CheckCJKText(contentText);

            float contentTextRectHeight = ContentHeight;
            Vector2 contentTextSize = new Vector2(modeWidth - 4, contentTextRectHeight);
            float contentTextWidthPosition = 3;

            if (contentData.icon != null)
            {
                GameObject iconParent = new GameObject("Icon Parent", new Type[] { typeof(RectTransform) });
                iconParent.transform.SetParent(contentRect, false);
                iconParent.transform.SetAsFirstSibling();
                iconParent.layer = 16;
                RectTransform imageParentRectTransform = iconParent.GetComponent<RectTransform>();
                imageParentRectTransform.sizeDelta = new Vector2(contentData.iconSize, ContentHeight);
                imageParentRectTransform.anchorMin = new Vector2(0, 0.5f);
                imageParentRectTransform.anchorMax = new Vector2(0, 0.5f);
                imageParentRectTransform.pivot = new Vector2(0, 0.5f);

                // The icon block sits 3 units from the row's left edge, matching the label's
                // starting x.
                RDUtils.AnchorPosX(imageParentRectTransform, 3);

                GameObject icon = new GameObject("Icon", new Type[] { typeof(Image), typeof(Shadow) });
                icon.transform.SetParent(iconParent.transform, false);
                icon.layer = 16;
                Image iconImage = icon.GetComponent<Image>();
                Shadow iconShadow = icon.GetComponent<Shadow>();

                iconImage.preserveAspect = true;
                iconImage.raycastTarget = false;
                iconImage.sprite = contentData.icon;
                iconImage.color = Color.black;
                iconImage.rectTransform.localScale = Vector3.one;
                iconImage.rectTransform.sizeDelta = new Vector2(contentData.iconSize, contentData.iconSize);
                iconImage.rectTransform.localPosition = Vector3.one;
                iconImage.rectTransform.anchoredPosition = Vector2.zero;

                iconShadow.effectColor = new Color(0, 0, 0, 0.17f);
                iconShadow.effectDistance = new Vector2(0, -1);

                // The label shrinks and moves right by the icon width plus a 3-unit gap; for
                // example, with a panel width of 200 and a 12-unit icon, the label becomes 181
                // wide at x = 18.
                contentTextSize.x -= contentData.iconSize + 3;
                contentTextWidthPosition += contentData.iconSize + 3;
            }

            // Add the button so that we can tween its color
            content.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            // The Button uses the transparent Image added just above as its graphic.
            Button button = (Button)content.AddComponent(typeof(Button));

            // Setup unique content
            if (contentData.name == PauseContentName.Skip || contentData.name == PauseContentName.Dog_Skip)
            {
                skip = content;
            }
            else if (contentData.name == PauseContentName.Restart || contentData.name == PauseContentName.Dog_Restart)
            {
                restart = content;
            }
            else if (contentData.name == PauseContentName.Quit || contentData.name == PauseContentName.Dog_Quit)
            {
                quit = content;
            }
            else if (contentData.name == PauseContentName.RestartFromCheckpoint)
            {
                restartFromCheckpoint = content;
            }
            else if (contentData.name == PauseContentName.WindowMovement)
            {
                windowMovement = content;
            }
            else if (contentData.name == PauseContentName.StreamerMode)
            {
                streamerMode = content;
            }

            // A click is ignored while a selection is already running, because inputsLocked is set
            // until SelectContent finishes. Otherwise it moves silently to the row and starts its
            // action through SelectFirstContentWithName.
            button.onClick.AddListener(() =>
            {
                if (RDPauseMenu.inputsLocked)
                {
                    return;
                }
                changeIndexWithSound = false;
                SelectFirstContentWithName(contentData.name);
            });

            // Mode-changer rows get one arrow sprite at the right edge instead of value arrows,
            // and the label loses 8 units of width.
            if (contentData.valueType == PauseContentValueType.ModeChanger)
            {
                GameObject arrowParent = new GameObject("ModeArrowContainer", new Type[] { typeof(RectTransform) });
                arrowParent.transform.SetParent(contentRect, false);
                RectTransform arrowRectTransform = arrowParent.GetComponent<RectTransform>();
                arrowRectTransform.localScale = Vector3.one;
                arrowRectTransform.anchoredPosition = Vector2.zero;
                arrowRectTransform.sizeDelta = new Vector2(modeWidth, ContentHeight);

                GameObject arrowGO = new GameObject("Arrow", new Type[] { typeof(Image), typeof(Shadow) });
                arrowGO.transform.SetParent(arrowParent.transform, false);
                arrowGO.layer = 16;
                RectTransform arrowTransform = (RectTransform)arrowGO.transform;
                arrowTransform.localScale = Vector3.one;
                arrowTransform.sizeDelta = new Vector2(ModeChangerArrowSize, ModeChangerArrowSize);
                arrowTransform.anchorMin = new Vector2(0, 0.5f);
                arrowTransform.anchorMax = new Vector2(0, 0.5f);
                arrowTransform.pivot = new Vector2(0, 0.5f);

                // This will move accordingly to its rect position. Texts need to change pivot instead.
                arrowTransform.anchoredPosition = new Vector2(modeWidth - ContentHeight + 12, 0.5f);

                Image arrowImage = arrowGO.GetComponent<Image>();
                arrowImage.preserveAspect = true;
                arrowImage.raycastTarget = false;
                Sprite sprite = modeChangerArrow;
                arrowImage.sprite = sprite;
                arrowImage.color = Color.black;

                Shadow arrowShadow = arrowGO.GetComponent<Shadow>();
                arrowShadow.effectColor = new Color(0, 0, 0, 0.17f);
                arrowShadow.effectDistance = new Vector2(0, -1);

                contentTextSize.x -= 8;
            }
            else if (contentData.valueType != PauseContentValueType.None)
            {
                // Value arrows are 38 wide in the AudioSettings and AdvancedSettings categories
                // and 60 elsewhere, and are placed so their right edge sits 1 unit from the row's
                // edge; for example, with a width of 200 and 60 arrows, x = 139.
                float arrowsContainerWidth = categoryName == PauseModeName.AudioSettings || categoryName == PauseModeName.AdvancedSettings ? 38 : 60;
                GameObject arrowsContainer = Instantiate(contentArrowsPrefab, contentRect);
                RectTransform arrowsContainerRectTransform = arrowsContainer.GetComponent<RectTransform>();
                arrowsContainerRectTransform.sizeDelta = new Vector2(arrowsContainerWidth, ContentHeight);
                RDUtils.AnchorPosX(arrowsContainerRectTransform, modeWidth - (1 + arrowsContainerWidth));

                PauseModeContentArrows contentArrows = arrowsContainer.GetComponentInChildren<PauseModeContentArrows>();
                RectTransform valueTextRect = contentArrows.valueText.GetComponent<RectTransform>();

                // Resolution and Fullscreen are locked when the game's windowChoreographer is a
                // RealWindowChoreographer; locked rows glitch instead of changing or confirming.
                bool isResolutionAtMobile = (contentData.name == PauseContentName.Resolution || contentData.name == PauseContentName.Fullscreen) && game != null && game.windowChoreographer is RealWindowChoreographer;
                contentArrows.canChangeContentValue = !isResolutionAtMobile;
                // The disabled icon is taken as the first child of the value text's rect.
                contentArrows.disabledImage = valueTextRect.GetChild(0).gameObject;
                contentArrows.disabledImage.SetActive(false); // Start disabled so we don't need to check at function start

                contentArrows.Initialize(this, contentData);
                // Only rows with value arrows are added here, which is why CurrentContentArrows is
                // null for every other row.
                CurrentCategory.contentArrowsDict.Add(contentData.name, contentArrows);

                contentTextSize.x -= arrowsContainerWidth + 1;

                // Locked rows never change value through input, so their displayed value is filled
                // in once here.
                if (!contentArrows.canChangeContentValue)
                {
                    contentArrows.UpdateValue();
                }
            }

            contentTextRect.sizeDelta = contentTextSize;
            RDUtils.AnchorPosX(contentTextRect, contentTextWidthPosition);

            // Forces layout so the text generator's line count reflects the new width before
            // deciding on tighter line spacing for labels of three or more lines.
            Canvas.ForceUpdateCanvases();
            bool lineCountOverThreshold = contentText.cachedTextGenerator.lineCount >= 3;
            contentText.lineSpacing = lineCountOverThreshold ? 0.8f : 1f;

            // The separator pool grows to the largest row count of any category; smaller
            // categories just leave the extra separators inactive.
            if (currentSeparatorIndex >= separators.Count)
            {
                GameObject separator = Instantiate(separatorPrefab, separatorContainer, false);
                separator.GetComponent<RectTransform>().sizeDelta = new Vector2(modeWidth, SeparatorHeight);
                separators.Add(separator);
            }
            currentSeparatorIndex++;
        }
    }

    /// <summary>
    /// Brings the mode on screen. It re-localizes all labels and values, slides in from the right
    /// (or from the left when reversed) unless told to place instantly, sets separators and
    /// scrolling for the current row count, asks the parent to animate and update the level detail,
    /// and narrates the current row.
    /// </summary>
    public void Show(bool moveWithinOneFrame = false, bool isReversed = false)
    {
        foreach (KeyValuePair<Text, string> dict in textsKeysDict)
        {
            Text text = dict.Key;
            if (text == titleText)
            {
                text.text = RDString.Get(CurrentCategory.localizationKey);
            }
            else
            {
                text.text = RDString.Get(dict.Value);
            }
            bool lineCountOverThreshold = text.cachedTextGenerator.lineCount >= 3;
            text.lineSpacing = lineCountOverThreshold ? 0.8f : 1f; // The overall lineSpacing in another side gives weird results in some translations, so here we only apply it if the lineCount is over 3
            CheckCJKText(text);
        }

        // Just make sure the state gets updated for the language
        foreach (KeyValuePair<PauseContentName, PauseModeContentArrows> dict in contentArrowsDict)
        {
            // Rows that can change re-read their values, which also re-renders them in the new
            // language; locked rows only have their glitch sprites turned off.
            if (dict.Value.canChangeContentValue)
            {
                dict.Value.UpdateValue();
            }
            else
            {
                foreach (SpriteAnimation glitch in dict.Value.glitches)
                {
                    glitch.gameObject.SetActive(false);
                }
            }
        }


        if (firstTimeBeingShown && gameObject.activeSelf)
        {
            // The first time the mode is shown, the highlight snaps to the first entry (the
            // selector when categories are used).
            PauseContentName firstContentName = contentsDataList[0].name;
            MoveSelectedContentRect(firstContentName, true);
            firstTimeBeingShown = false;
        }

        if (moveWithinOneFrame)
        {
            rectTransform.anchoredPosition = Vector2.zero;
        }
        else
        {
            // Forward navigation enters from +modeWidth, reversed navigation from -modeWidth. Hide
            // uses the opposite signs, so pages move left going deeper and right when going back.
            float anchoredPosition = isReversed ? modeWidth * -1 : modeWidth;
            rectTransform.anchoredPosition = new Vector2(anchoredPosition, 0);

            // Kills any unfinished slide, for example a Hide still running, before starting this
            // one.
            rectTransform.DOKill();
            rectTransform.DOAnchorPosX(0, ChangeModeAnimationDuration).SetEase(ChangeModeAnimationEase).SetUpdate(true);
        }

        // Show separators
        {
            // Enables as many separators as there are active rows, counting the selector row when
            // categories are used, and disables the rest.
            int size = CurrentActiveContentsLength;
            foreach (Transform separator in separatorContainer)
            {
                bool enable = size > 0;
                separator.gameObject.SetActive(enable);
                size--;
            }
        }

        CheckScrollingFunctionality();

        // Move the pause menu if needed
        {
            // The parent animates backward only when this mode uses level detail and is the menu's
            // first mode; the parent's sound is off here.
            PauseMenuModeData menuModeData = parentPauseMenu.pauseMenuData.GetModeByName(modeName);

            bool movingForward = true;
            if (menuModeData.useLevelDetail && modeName == parentPauseMenu.firstModeName)
            {
                movingForward = false;
            }

            bool playSFX = false;

            parentPauseMenu.ShowAnimated(usesLevelDetail, movingForward, playSFX);
        }

        PrepareDataToUpdateLevelDetail();
        CheckButtonsVisibility();

        SayCurrentContent(CurrentContentData, CurrentContentIndex + 1, contentsDataList.Count - hiddenContent);
    }

    /// <summary>
    /// Pushes a description and current value for the highlighted row to the parent's level-detail
    /// panel. The key is "pauseMenu.levelDetail." plus the row name, with two special cases: Back
    /// becomes backMainMenu or backPauseMenu depending on the parent's first mode, and
    /// WindowMovement has a console variant. For example, Back in main-menu settings gives
    /// "pauseMenu.levelDetail.backMainMenu".
    /// </summary>
    void PrepareDataToUpdateLevelDetail()
    {
        if (!usesLevelDetail || parentPauseMenu.currentModeName != modeName)
        {
            return;
        }

        // Setup Title
        string descriptionLocalizationKey = "pauseMenu.levelDetail.";
        if (CurrentContentData.name == PauseContentName.Back)
        {
            descriptionLocalizationKey += parentPauseMenu.firstModeName == PauseModeName.MainMenuSettings ? "backMainMenu" : "backPauseMenu";
        }
        else if (CurrentContentData.name == PauseContentName.WindowMovement)
        {
            descriptionLocalizationKey += PauseMenuContentData.usesConsoleWindowMovement ? "WindowMovementConsole" : "WindowMovement";
        }
        else
        {
            descriptionLocalizationKey += CurrentContentData.name.ToString();
        }

        // Setup Current Value
        string currentValue = parentPauseMenu.GetSettingDetailValue(CurrentContentData, CurrentContentArrows);

        parentPauseMenu.UpdateLevelDetail(RDString.Get(descriptionLocalizationKey), currentValue, CurrentContentData.needsConfirmation);
    }

    /// <summary>
    /// Scrolling is enabled only with more than 6 active rows. The scroll content is then rows × 20
    /// tall, and the scrollbar handle is the visible fraction: for example, 10 rows give 200, and a
    /// panel 180 tall gives (180 - 60) / 200 = 0.6.
    /// </summary>
    void CheckScrollingFunctionality()
    {
        bool setup = CurrentActiveContentsLength > 6;
        scrollRect.enabled = setup;
        verticalScrollbar.gameObject.SetActive(setup);

        // Moved to the last sibling so the scrollbar draws above the rows.
        verticalScrollbar.transform.SetAsLastSibling();

        if (!setup)
        {
            return;
        }

        float size = CurrentActiveContentsLength * ContentHeight;
        scrollRectContainer.sizeDelta = scrollRectContainer.sizeDelta.WithY(size);
        float scrollbarHeightOffset = 60;
        verticalScrollbar.size = (rectTransform.sizeDelta.y - scrollbarHeightOffset) / size;
    }

    /// <summary>
    /// Slides the panel out to the left, or to the right when reversed. A reversed hide means the
    /// user went back, so once the slide finishes the selection silently returns to the first row,
    /// ready for the next visit.
    /// </summary>
    public void Hide(bool isReversed = false)
    {
        float anchoredPosition = isReversed ? modeWidth : modeWidth * -1;
        rectTransform.DOKill();
        rectTransform.DOAnchorPosX(anchoredPosition, ChangeModeAnimationDuration).SetEase(ChangeModeAnimationEase).SetUpdate(true).OnComplete(() =>
        {
            if (isReversed)
            {
                // Select first Content
                PauseContentName content = contentsDataList[0].name;
                MoveSelectedContentRect(content, true);
                changeIndexWithSound = false;
                CurrentContentIndex = 0;
            }
        });
    }

    public void MoveSelectedContentRect(PauseContentName selectedContentName, bool moveWithinOneFrame)
    {
        // Reads the target row's y inside its container; throws if the name is not in the current
        // category's contentsDict.
        float newPosY = contentsDict[selectedContentName].GetComponent<RectTransform>().anchoredPosition.y;

        if (moveWithinOneFrame)
        {
            selectedContent.anchoredPosition = new Vector2(0, newPosY);
            // Consumes the one-shot instant flag, so the next move animates again.
            moveSelectorInstantly = false;
            return;
        }

        selectedContent.DOKill();
        selectedContent.DOAnchorPosY(newPosY, SelectedContentAnimDuration).SetEase(ChangeModeAnimationEase).SetUpdate(true);
    }

    /// <summary>
    /// Coroutine that confirms the current row. It exits at once for the selector and for value
    /// rows that apply changes without confirmation, and it glitches and exits for locked rows.
    /// Otherwise it locks input, flashes the highlight, plays a sound, waits 0.2 s of real time and
    /// then runs the row's action. Input is unlocked at the end only if the parent is still
    /// showing, enabled and not changing scene, so actions that disable the parent or load a scene
    /// leave it locked.
    /// </summary>
    public IEnumerator SelectContent(int forceIndex = -1)
    {
        if (CurrentContentData.name == PauseContentName.CategorySelector || (CurrentContentData.valueType != PauseContentValueType.ModeChanger && CurrentContentData.valueType != PauseContentValueType.None && !CurrentContentData.needsConfirmation))
            yield break;

        if (CurrentContentArrows != null && !CurrentContentArrows.canChangeContentValue)
        {
            CurrentContentArrows.PlayGlitchAnimation();
            yield break;
        }

        RDPauseMenu.inputsLocked = true;
        moveSelectorInstantly = false;
        // A forced index snaps the highlight and scroll instead of tweening them. When called from
        // SelectFirstContentWithName the index is already set, so the setter takes the direct path
        // and does not narrate again.
        if (forceIndex >= 0)
        {
            moveSelectorInstantly = true;
            CurrentContentIndex = forceIndex;
        }

        selectedContentImage.color = selectedContentPressedColor;
        selectedContentImage.DOKill();
        selectedContentImage.DOColor(selectedContentDefaultColor, SelectedContentPressedDuration).SetEase(Ease.InQuad).SetUpdate(true);
        
        // In the sound glossary mode only Back plays the press sound, so the sound previews play
        // without an extra click. In dog mode the Dog_Settings row plays the dog toy sound.
        if (modeName != PauseModeName.SoundGlossary || CurrentContentData.name == PauseContentName.Back)
        {
            scrConductor.PlayImmediatelyIgnoringTimeScale(
                parentPauseMenu.dogMode && CurrentContentData.name == PauseContentName.Dog_Settings ? DogModeSound : "sndPagerButton",
                1,
                RDUtils.GetMixerGroup("PauseMenu"),
                1
                );
        }

        // The switch uses the name captured before the wait.
        PauseContentName selectedContentName = CurrentContentData.name;
        // Real-time wait so the delay still passes while the game is paused.
        yield return new WaitForSecondsRealtime(SelectedContentPressedDuration);

        switch (selectedContentName)
        {
            // Continue unpauses the game if there is one, otherwise closes the level-select pause
            // menu, and otherwise just hides this mode.
            case PauseContentName.Continue:
            case PauseContentName.Dog_Continue:
                if (game != null)
                {
                    game.TogglePauseGame();
                }
                else if (parentPauseMenu.levelSelect != null)
                {
                    parentPauseMenu.levelSelect.HidePauseMenu();
                }
                else
                {
                    Hide();
                }
                break;
            case PauseContentName.Restart:
            case PauseContentName.Dog_Restart:
            case PauseContentName.RestartFromCheckpoint:
                // Disabling the parent first keeps inputs locked through the restart, because the
                // final unlock check requires parentPauseMenu.enabled.
                parentPauseMenu.enabled = false;
                bool fromCheckpoint = selectedContentName == PauseContentName.RestartFromCheckpoint;
                game.Restart(fromCheckpoint);
                break;
            case PauseContentName.Skip:
            case PauseContentName.Dog_Skip:
                parentPauseMenu.enabled = false;
                game.WinLevel();
                break;
            case PauseContentName.Settings:
            case PauseContentName.Dog_Settings:
                // Yielding on the mode change makes the final input unlock wait until the new mode
                // has been shown.
                yield return parentPauseMenu.ChangeMode(PauseModeName.GameSettings);
                break;
            case PauseContentName.Quit:
            case PauseContentName.Dog_Quit:
                parentPauseMenu.enabled = false;
                // In a level the game handles quitting; on level select the ambience and music
                // fade over 0.6 s while the scene changes to the menu, going through the editor
                // save check if an editor exists.
                if (game != null)
                {
                    game.Quit();
                }
                else if (parentPauseMenu.levelSelect != null)
                {
                    parentPauseMenu.levelSelect.StopAllAmbiences(0.6f);
                    parentPauseMenu.levelSelect.MusicFadeOut(0.6f);

                    DoSceneChange(() =>
                    {
                        parentPauseMenu.GoToScene(Scenes.scnMenu);
                    });
                }
                break;
            case PauseContentName.Back:
                PauseMenuAudioPreview.StopPreviewAudio();
                // With no previous mode Back closes the whole menu; otherwise it returns to
                // lastModeName with the reversed slide.
                if (lastModeName == PauseModeName.Default)
                {
                    parentPauseMenu.Hide();
                }
                else
                {
                    yield return parentPauseMenu.ChangeMode(lastModeName, true);
                }
                break;
            case PauseContentName.StartGame:
                // Suppresses the next narration, then starts narration loading and closes the
                // menu.
                skipNarration = true;
                Narration.LoadNarration(false);
                parentPauseMenu.Hide();
                break;
            case PauseContentName.GeneralSettings:
                // General settings opens the level-select variant when there is no game and the
                // in-game variant otherwise.
                PauseModeName gameSettingsModeName = game == null ? PauseModeName.LevelSelectSettings : PauseModeName.GameGeneralSettings;
                yield return parentPauseMenu.ChangeMode(gameSettingsModeName);
                break;
            case PauseContentName.AccessibilitySettings:
                yield return parentPauseMenu.ChangeMode(PauseModeName.AccessibilitySettings);
                break;
            case PauseContentName.AudioSettings:
                yield return parentPauseMenu.ChangeMode(PauseModeName.AudioSettings);
                break;
            case PauseContentName.AdvancedAudioSettings:
                PauseMenuAudioPreview.StopPreviewAudio();
                yield return parentPauseMenu.ChangeMode(PauseModeName.AdvancedAudioSettings);
                break;
            case PauseContentName.AdvancedSettings:
                yield return parentPauseMenu.ChangeMode(PauseModeName.AdvancedSettings);
                break;
            case PauseContentName.NarrationSettings:
                yield return parentPauseMenu.ChangeMode(PauseModeName.NarrationSettings);
                break;
            case PauseContentName.SoundGlossary:
                yield return parentPauseMenu.ChangeMode(PauseModeName.SoundGlossary);
                break;
            case PauseContentName.Narration:
                // Persists the row's current toggle value and reloads narration so the change
                // takes effect.
                Persistence.SetNarration(CurrentContentData.CurrentBoolValue);
                Narration.LoadNarration();
                break;
            case PauseContentName.NarrationDelayed:
                Persistence.SetNarration(CurrentContentData.CurrentBoolValue);
                Narration.PlayNarrationFeedback(CurrentContentData.CurrentBoolValue);
                break;
            case PauseContentName.ForceSAPINarration:
                Persistence.SetForceSAPINarration(CurrentContentData.CurrentBoolValue);
                Narration.ToggleSAPI(CurrentContentData.CurrentBoolValue);
                break;
            // Restores defaults for the narration settings mode, or for the current category when
            // it is audio, advanced audio or accessibility. Each branch writes the defaults,
            // reloads the affected systems, refreshes only the rows it changed and plays the
            // parent's static effect; any other category does nothing.
            case PauseContentName.RestoreDefaultSettings:
                printem($"menu mode name: {modeName}, category name: {CurrentCategory.modeName}");
                if (modeName == PauseModeName.NarrationSettings)
                {
                    Persistence.SetNarration(true);

                    Persistence.SetSpeechRate(0);
                    Persistence.SetSpeechVolume(11);
                    Persistence.SetNarrateSubtitles(true);
                    Persistence.SetNarrateDescriptions(true);
                    Persistence.SetLevelSelectReportPosition(ReportPosition.Once);
                    Persistence.SetOtherMenusReportPosition(ReportPosition.Once);
                    Persistence.SetForceNarrateCustomLevels(false);
                    Persistence.SetForceSAPINarration(false);

                    // Only the rows whose settings were just reset re-read their values, so they
                    // show the new defaults.
                    foreach (var dict in contentArrowsDict)
                    {
                        PauseModeContentArrows contentArrows = dict.Value;
                        if (
                            contentArrows.contentData.name == PauseContentName.Narration ||
                            contentArrows.contentData.name == PauseContentName.SpeechRate ||
                            contentArrows.contentData.name == PauseContentName.SpeechVolume ||
                            contentArrows.contentData.name == PauseContentName.NarrateSubtitles ||
                            contentArrows.contentData.name == PauseContentName.NarrateDescriptions ||
                            contentArrows.contentData.name == PauseContentName.LevelSelectReportPosition ||
                            contentArrows.contentData.name == PauseContentName.OtherMenusReportPosition ||
                            contentArrows.contentData.name == PauseContentName.ForceNarrateCustomLevels ||
                            contentArrows.contentData.name == PauseContentName.ForceSAPINarration)
                        {
                            contentArrows.UpdateValue();
                        }
                    }
                    Narration.LoadNarration();
                    Narration.ToggleSAPI(false);

                    parentPauseMenu.PlayStaticAnimation(0.2f);
                }
                else if (CurrentCategory.modeName == PauseModeName.AudioSettings)
                {
                    PauseMenuAudioPreview.StopPreviewAudio();

                    Persistence.SetGlobalVolume(7);
                    Persistence.SetMusicVolume(10);
                    Persistence.SetGameplayVolume(10);
                    Persistence.SetInterfaceVolume(10);
                    Persistence.SetDialogueVolume(10);
                    Persistence.SetAmbienceVolume(7);

                    Persistence.SetBeatsoundsVolume(10);
                    Persistence.SetHitsoundsVolume(10);
                    Persistence.SetCountingVoiceVolume(10);
                    Persistence.SetCuesoundsVolume(10);
                    Persistence.SetFeedbackVolume(10);

                    // Reloads the mixer volumes from the values just saved, before the rows
                    // re-read them.
                    scrGameManager.LoadSavedVolumes();
                    Persistence.SetMuteInBackground(false);

                    scrConductor.LoadSavedAudioSettings();

                    foreach (var dict in contentArrowsDict)
                    {
                        PauseModeContentArrows contentArrows = dict.Value;
                        if (
                            contentArrows.contentData.name == PauseContentName.Volume ||
                            contentArrows.contentData.name == PauseContentName.MusicVolume ||
                            contentArrows.contentData.name == PauseContentName.GameplayVolume ||
                            contentArrows.contentData.name == PauseContentName.InterfaceVolume ||
                            contentArrows.contentData.name == PauseContentName.DialogueVolume ||
                            contentArrows.contentData.name == PauseContentName.AmbienceVolume ||

                            contentArrows.contentData.name == PauseContentName.BeatsoundsVolume ||
                            contentArrows.contentData.name == PauseContentName.HitsoundsVolume ||
                            contentArrows.contentData.name == PauseContentName.CountingVoiceVolume ||
                            contentArrows.contentData.name == PauseContentName.CuesoundsVolume ||
                            contentArrows.contentData.name == PauseContentName.FeedbackVolume ||
                            contentArrows.contentData.name == PauseContentName.MuteInBackground
                            )
                        {
                            contentArrows.UpdateValue();
                        }
                    }

                    parentPauseMenu.PlayStaticAnimation(0.2f);
                }
                else if (CurrentCategory.modeName == PauseModeName.AdvancedAudioSettings)
                {
                    PauseMenuAudioPreview.StopPreviewAudio();

                    Persistence.SetPanningStrength(100);
                    Persistence.SetPanningStrength2P(80);
                    Persistence.SetPanningInvert(false);
                    Persistence.SetBeatsoundPitchVariance(5);
                    Persistence.SetBeatsoundPitchMode(false);

                    scrConductor.LoadSavedAudioSettings();
                    foreach (var dict in contentArrowsDict)
                    {
                        PauseModeContentArrows contentArrows = dict.Value;
                        if (
                            contentArrows.contentData.name == PauseContentName.PanningStrength ||
                            contentArrows.contentData.name == PauseContentName.PanningStrength2P ||
                            contentArrows.contentData.name == PauseContentName.PanningInvert ||
                            contentArrows.contentData.name == PauseContentName.BeatsoundPitchVariance ||
                            contentArrows.contentData.name == PauseContentName.BeatsoundPitchMode
                            )
                        {
                            contentArrows.UpdateValue();
                        }
                    }

                    parentPauseMenu.PlayStaticAnimation(0.2f);
                }
                else if (CurrentCategory.modeName == PauseModeName.AccessibilitySettings)
                {
                    // Accessibility ends with ReloadFonts(false), which persists the
                    // reduced-pixel-font setting as off; outside first-time setup this also
                    // changes scene.
                    Persistence.SetExtraDifficultyOptions(false);
                    Persistence.SetWindowMovement(WindowMovement.Full);
                    Persistence.SetAudibleSkipBeats(false);
                    Persistence.SetFlashIntensity(100);
                    Persistence.SetBackgroundDimming(0);

                    foreach (var dict in contentArrowsDict)
                    {
                        PauseModeContentArrows contentArrows = dict.Value;
                        if (contentArrows.contentData.name == PauseContentName.EnableExtraDifficultyOptions ||
                            contentArrows.contentData.name == PauseContentName.WindowMovement ||
                            contentArrows.contentData.name == PauseContentName.ReducePixelFontUsage ||
                            contentArrows.contentData.name == PauseContentName.AudibleSkipBeats ||
                            contentArrows.contentData.name == PauseContentName.FlashIntensity ||
                            contentArrows.contentData.name == PauseContentName.BackgroundDimming)
                        {
                            contentArrows.UpdateValue();
                        }
                    }
                    
                    parentPauseMenu.PlayStaticAnimation(1f);
                    ReloadFonts(false);
                }
                break;
            case PauseContentName.ResetCalibrationDialogue:
                Persistence.SetDidCalibration(false);
                break;
            case PauseContentName.Fullscreen:
                // Keeps the resolution scale currently chosen on the Resolution row and switches
                // only between full-screen window and windowed mode.
                int currentScale = contentArrowsDict[PauseContentName.Resolution].contentData.CurrentResolutionScale;
                FullScreenMode fullScreenMode = CurrentContentData.CurrentBoolValue ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
                scrVfxControl.SetResolutionWithScale(currentScale, fullScreenMode);

                // Waits one frame so the screen change has applied before every row re-reads its
                // value.
                yield return null;
                foreach (var dict in contentArrowsDict)
                {
                    dict.Value.UpdateValue();
                }
                break;
            case PauseContentName.Resolution:
                // Applies the chosen scale while keeping the current full-screen mode.
                scrVfxControl.SetResolutionWithScale(CurrentContentData.CurrentResolutionScale, Screen.fullScreenMode);
                break;
            case PauseContentName.CalibrationScreen:
                // Calibration returns to whichever scene type is current; if none matches, the
                // previous nextSceneName is kept.
                if (scnCurrent is scnLevelSelect)
                {
                    scnCalibration.nextSceneName = Scenes.scnLevelSelect;
                }
                else if (scnCurrent is scnGame)
                {
                    scnCalibration.nextSceneName = Scenes.scnGame;
                }
                else if (scnCurrent is scnMenu)
                {
                    scnCalibration.nextSceneName = Scenes.scnMenu;
                }
                Debug.Log("Next scene to go to after Calibration: " + scnCalibration.nextSceneName);

                DoSceneChange(() =>
                {
                    scnBase.GoToCalibration();
                });
                break;
            case PauseContentName.Language:
                // Changing language rebuilds the current mode and re-localizes the scene, but only
                // when the chosen language differs from the saved one.
                if (CurrentContentData.CurrentLanguage != Persistence.GetLanguage())
                {
                    RDString.ChangeLanguage(CurrentContentData.CurrentLanguage, false);
                    parentPauseMenu.UpdateCurrentMode();
                    scnBase.instance.Localize();
                }
                break;
            case PauseContentName.ReducePixelFontUsage:
                bool reducedPixelFontUsage = CurrentContentData.CurrentBoolValue;
                // Fonts are reloaded only when the value differs from the saved one; ReloadFonts
                // is what saves it.
                if (CurrentContentData.CurrentBoolValue != Persistence.GetReducePixelFontUsage())
                {
                    ReloadFonts(reducedPixelFontUsage);
                }
                break;
            case PauseContentName.InstantReducePixelFontUsage:
                bool advReducedPixelFontUsage = CurrentContentData.CurrentBoolValue;
                if (advReducedPixelFontUsage != Persistence.GetReducePixelFontUsage())
                {
                    ReloadFonts(advReducedPixelFontUsage);
                }
                break;
            case PauseContentName.AccessibilityScope:
                AccessibilityScope accessibilityScope = CurrentContentData.currentAccessibilityScopeValue;
                // Persisted and saved to disk immediately, only when it changed.
                if (accessibilityScope != Persistence.GetAccessibilityScope())
                {
                    Persistence.SetAccessibilityScope(accessibilityScope);
                    Persistence.generalPrefs.Save();
                }
                break;
            case PauseContentName.ForceDesktopFeatureSet:
                // A change is saved and then returns to the menu scene, through the editor save
                // check if an editor exists.
                if (CurrentContentData.CurrentBoolValue != Persistence.GetForceDesktopFeatureSet())
                {
                    Persistence.SetForceDesktopFeatureSet(CurrentContentData.CurrentBoolValue);
                    DoSceneChange(() =>
                    {
                        scnBase.GoToScene(Scenes.scnMenu);
                    });
                }
                break;
            case PauseContentName.ReenterFirstTimeSetup:
                ReenterFirstTimeSetup();
                break;
            case PauseContentName.HeartExplosionsGlossary:
            case PauseContentName.RowInfoCuesGlossary:
            case PauseContentName.BeatsoundsGlossary:
            case PauseContentName.HitsoundsGlossary:
            case PauseContentName.HeartCracksGlossary:
            case PauseContentName.ClassicCuesGlossary:
            case PauseContentName.OneshotCuesGlossary:
                // Glossary rows play a preview chosen by the row name and its current string
                // value.
                PauseMenuAudioPreview.PlayPreviewAudio(selectedContentName, CurrentContentData.CurrentStringValue);
                break;
            default:
                Debug.Log($"The content {CurrentContentData.name} was not found inside the pause mode {modeName}");
                break;
        }

        if (parentPauseMenu.showing && !parentPauseMenu.goingToScene && parentPauseMenu.enabled)
        {
            RDPauseMenu.inputsLocked = false;
        }
    }

    /// <summary>
    /// Applies a font setting. Outside first-time setup, the save, font pack update and window
    /// check run inside a scene change that reloads the editor if it is current, or else the menu.
    /// During first-time setup they run in place and the current mode and scene are re-localized
    /// instead.
    /// </summary>
    void ReloadFonts(bool reducedPixelFontUsage)
    {
        if (parentPauseMenu.currentModeName != PauseModeName.FirstTimeSetup)
        {
            DoSceneChange(() =>
            {
                Persistence.SetReducePixelFontUsage(reducedPixelFontUsage);
                RDString.UpdateFontPack();
                scrVfxControl.CheckForWindowDanceChanges();
                parentPauseMenu.GoToScene(currentSceneName == Scenes.scnEditor ? Scenes.scnEditor : Scenes.scnMenu);
            });
        }
        else
        {
            Persistence.SetReducePixelFontUsage(reducedPixelFontUsage);
            RDString.UpdateFontPack();
            scrVfxControl.CheckForWindowDanceChanges();
            parentPauseMenu.UpdateCurrentMode();
            scnBase.instance.Localize();
        }
    }

    /// <summary>
    /// Forces first-time setup on the next run and sends the game to the logo scene after the
    /// editor save check, if any.
    /// </summary>
    void ReenterFirstTimeSetup()
    {
        DoSceneChange(() =>
        {
            Persistence.SetForceFirstTimeSetup(true);
            RDString.UpdateFontPack();
            scrVfxControl.CheckForWindowDanceChanges();
            parentPauseMenu.GoToScene(Scenes.scnLogo);
        });
    }

    /// <summary>
    /// Left and right on a row with arrows go to those arrows. On the selector row they cycle
    /// categories with wraparound: with 3 categories, +1 from index 2 goes to 0 and -1 from 0 goes
    /// to 2. On any other row they do nothing.
    /// </summary>
    public void ChangeContentValue(int direction, bool finerChange)
    {
        if (CurrentContentArrows != null)
        {
            CurrentContentArrows.ChangeContentValue(direction, finerChange);
        }
        else if (CurrentContentData.name == PauseContentName.CategorySelector)
        {
            int targetIndex = currentCategoryIndex + direction >= categories.Count ? 0 : currentCategoryIndex + direction < 0 ? categories.Count - 1 : currentCategoryIndex + direction;
            ChangeCategory(categories[targetIndex].modeName);
        }
    }

    /// <summary>
    /// Switches the visible category. The cursor goes to the top silently, the old container slides
    /// out away from the direction of travel, the index is updated, and the new container is placed
    /// one panel width off on the other side and slides to 0. Then scrolling, title, separators,
    /// selector, visibility and narration are refreshed. The AudioSettings category is rebuilt from
    /// fresh data each time it is entered.
    /// </summary>
    void ChangeCategory(PauseModeName categoryName)
    {
        if (CurrentCategory.modeName == categoryName)
        {
            return;
        }

        changeIndexWithSound = false;
        // The expression always evaluates to 0. It is applied while the old category is still
        // current, so the setter works on the old category's lists.
        CurrentContentIndex = CurrentContentIndex - CurrentContentIndex; // Move to Top

        int newCurrentCategoryIndex = categories.FindIndex(c => c.modeName == categoryName);
        // Moving to a later category gives direction 1: the old page slides to -width and the new
        // one enters from +width; moving to an earlier one mirrors this.
        int direction = newCurrentCategoryIndex > currentCategoryIndex ? 1 : -1;

        CurrentCategory.container.DOKill();
        CurrentCategory.container.DOAnchorPosX(rectTransform.sizeDelta.x * direction * -1, ChangeModeAnimationDuration).SetEase(ChangeModeAnimationEase).SetUpdate(true);

        currentCategoryIndex = newCurrentCategoryIndex;
        PlayCategorySFX(CurrentCategory.modeName);

        if (CurrentCategory.modeName == PauseModeName.AudioSettings)
        {
            // Each old row's labels are removed from textsKeysDict and the row is deactivated
            // before Destroy. Unity destroys objects only at the end of the frame, so deactivating
            // them keeps the active-row counts in this same call from including them.
            foreach (Transform content in CurrentCategory.container)
            {
                foreach (Text text in content.GetComponentsInChildren<Text>(true))
                {
                    textsKeysDict.Remove(text);
                }
                content.gameObject.SetActive(false);
                Destroy(content.gameObject);
            }

            CurrentCategory.contentsDataList = parentPauseMenu.pauseMenuData.GetModeContents(CurrentCategory.modeName);
            PauseMenuContentData categorySelectorData = new PauseMenuContentData();
            categorySelectorData.name = PauseContentName.CategorySelector;
            // The fresh list gets the shared selector entry at index 0 again, and the dictionaries
            // are recreated with the shared selector object before the rows are rebuilt into the
            // same container.
            CurrentCategory.contentsDataList.Insert(0, categorySelectorData);
            CurrentCategory.container.sizeDelta = new Vector2(modeWidth, ContentHeight * CurrentCategory.contentsDataList.Count);
            CurrentCategory.contentsDict = new Dictionary<PauseContentName, GameObject>();
            CurrentCategory.contentsDict.Add(PauseContentName.CategorySelector, categorySelectorContainer);
            CurrentCategory.contentArrowsDict = new Dictionary<PauseContentName, PauseModeContentArrows>();

            SetupCategory(CurrentCategory.modeName, CurrentCategory.container, CurrentCategory.contentsDataList);
        }

        RDUtils.AnchorPosX(CurrentCategory.container, rectTransform.sizeDelta.x * direction);
        CurrentCategory.container.DOKill();
        CurrentCategory.container.DOAnchorPosX(0, ChangeModeAnimationDuration).SetEase(ChangeModeAnimationEase).SetUpdate(true);
        CheckScrollingFunctionality();
        titleText.text = RDString.Get(CurrentCategory.localizationKey);
        UpdateSeparators();
        categorySelector.UpdateSelector();
        CheckButtonsVisibility();

        SayCurrentContent(CurrentContentData, CurrentContentIndex + 1, contentsDataList.Count - hiddenContent);
    }

    /// <summary>
    /// Plays the category-change sound with a pitch chosen per category (for example, -6 semitones
    /// for the default category and +6 for advanced settings). The editor scene uses its own table
    /// that also covers GameGeneralSettings; unlisted categories play at pitch 1.
    /// </summary>
    void PlayCategorySFX(PauseModeName categoryName)
    {
        float pitch = categoryName switch
        {
            PauseModeName.DefaultCategory => RDUtils.PitchSemitonesToPercent(-6),
            PauseModeName.AudioSettings => RDUtils.PitchSemitonesToPercent(-2),
            PauseModeName.AccessibilitySettings => RDUtils.PitchSemitonesToPercent(1),
            PauseModeName.AdvancedSettings => RDUtils.PitchSemitonesToPercent(6),
            _ => 1,
        };

        if (currentSceneName == Scenes.scnEditor)
        {
            pitch = categoryName switch
            {
                PauseModeName.DefaultCategory => RDUtils.PitchSemitonesToPercent(-9),
                PauseModeName.GameGeneralSettings => RDUtils.PitchSemitonesToPercent(-6),
                PauseModeName.AudioSettings => RDUtils.PitchSemitonesToPercent(-2),
                PauseModeName.AccessibilitySettings => RDUtils.PitchSemitonesToPercent(1),
                PauseModeName.AdvancedSettings => RDUtils.PitchSemitonesToPercent(6),
                _ => 1,
            };
        }

        scrConductor.PlayImmediately("sndPagerCategory", 1, RDUtils.GetMixerGroup("PauseMenu"), pitch);
    }

    /// <summary>
    /// Selects and confirms the first row with the given name in the current category. It returns
    /// false if the name is absent or its row object is missing or inactive. Otherwise it moves the
    /// index and starts SelectContent with that index forced, returning true once the coroutine has
    /// started rather than when the action finishes.
    /// </summary>
    public bool SelectFirstContentWithName(PauseContentName contentName)
    {
        int index = contentsDataList.FindIndex(0, contentsDataList.Count, contentData => contentData.name == contentName);
        if (index == -1)
        {
            return false;
        }

        GameObject contentGO;
        if (!categories[currentCategoryIndex].contentsDict.TryGetValue(contentName, out contentGO) || !contentGO.activeSelf)
        {
            return false;
        }

        if (contentName == PauseContentName.Back) // Not so nice to hear this after successfully opening the Game Settings or something
        {
            skipNarration = true;
        }

        CurrentContentIndex = index;
        StartCoroutine(SelectContent(index));
        return true;
    }

    // Category Icon
    void SetCategoriesIcon(bool selected)
    {
        // Selected state lights every icon at full white with a 0.2 shadow alpha. The deselected
        // state greys the others to 0.75 with a 0.5 shadow alpha but leaves the current category's
        // icon lit.
        float color = selected ? 1f : 0.75f;
        float alpha = selected ? 0.2f : 0.5f;

        for (int i = 0; i < categories.Count; i++)
        {
            if (selected || i != currentCategoryIndex)
            {
                categories[i].icon.color = new Color(color, color, color, 1);
                categories[i].iconShadow.effectColor = Color.black.WithAlpha(alpha);
            }
        }
    }

    /// <summary>
    /// Shows or hides rows by name in the current category only; unknown names are ignored. Hidden
    /// rows are then skipped by up and down navigation, and the separators are recounted.
    /// </summary>
    public void ToggleContents(bool enable, params PauseContentName[] contents)
    {
        // We don't change their contentData, so we can always re-enable them
        foreach (PauseContentName contentName in contents)
        {
            if (contentsDict.ContainsKey(contentName))
            {
                contentsDict[contentName].SetActive(enable);
            }
        }

        UpdateSeparators();
    }

    void UpdateSeparators()
    {
        // Turns on the first N separators, where N is the current active row count, and turns off
        // the rest.
        int i = 0;
        int size = CurrentActiveContentsLength;
        foreach (GameObject separatorGO in separators)
        {
            separatorGO.SetActive(i < size);
            i++;
        }
    }

    /// <summary>
    /// Picks a font for the text's current content, so it must run after the text is set. The Latin
    /// font pack gets size 8; any other font gets size 7 with geometry-based alignment.
    /// </summary>
    public static void CheckCJKText(Text text)
    {
        text.font = RDString.GetAppropiateFontForString(text.text);
        bool isLatin = text.font == RDConstants.data.latinFontPack.font;
        text.fontSize = isLatin ? 8 : 7;
        text.alignByGeometry = !isLatin;
    }

    /// <summary>
    /// Narrates a row. The selector row is spoken as a tab, using the title and its position among
    /// the categories. Other rows are spoken by their localized label; in category modes the index
    /// and count are both reduced by one so the selector is not counted (for example, 1-based row 3
    /// of 8 is spoken as 2 of 7). Value rows also pass their displayed value, and the description
    /// comes from the level-detail text, with the value removed from it when the option detail is
    /// in use and the confirmation hint appended for rows that need confirming.
    /// </summary>
    public void SayCurrentContent(PauseMenuContentData contentData, int itemIndex = -1, int itemsLength = -1)
    {
        if (skipNarration)
        {
            skipNarration = false;
            return;
        }

        ElementType elementType = ElementType.None;
        string name = string.Empty;
        object value = null;
        bool hasDescription = true;

        NarrationActionName[] keys = new NarrationActionName[] { };

        if (contentData.name == PauseContentName.CategorySelector)
        {
            itemIndex = currentCategoryIndex + 1;
            itemsLength = categories.Count;
            hasDescription = false;
            name = titleText.text;
            elementType = ElementType.Tab;

            keys = new NarrationActionName[]
            {
                NarrationActionName.ToNavigateVertical,
                NarrationActionName.ToConfirmReturn,
                NarrationActionName.ToHighContrast
            };
        }
        else
        {
            name = RDString.Get("pauseMenu." + contentData.name.ToString());

            if (parentPauseMenu.pauseMenuData.GetModeByName(modeName).useCategories)
            {
                // Removes the selector entry from the spoken position and total.
                itemIndex--;
                itemsLength--;
            }

            switch (contentData.valueType)
            {
                case PauseContentValueType.None:
                case PauseContentValueType.ModeChanger:
                    keys = new NarrationActionName[]
                    {
                        NarrationActionName.Empty,
                        NarrationActionName.ToCancelSpace,
                        NarrationActionName.ToOpen
                    };
                    elementType = ElementType.Button;
                    break;
                case PauseContentValueType.String:
                case PauseContentValueType.Int:
                case PauseContentValueType.Bool:
                case PauseContentValueType.LanguageLocalization:
                case PauseContentValueType.Resolution:
                case PauseContentValueType.Defibrillator:
                case PauseContentValueType.WindowMovement:
                case PauseContentValueType.AccessibilityScope:
                case PauseContentValueType.NarrationReportPosition:
                case PauseContentValueType.DiscordPresence:
                    if (contentData.needsConfirmation)
                    {
                        keys = new NarrationActionName[]
                        {
                            NarrationActionName.ToClose,
                            NarrationActionName.ForStartButtonUp,
                            NarrationActionName.ForGuestCredits, // ToConfirm2 basically
                            NarrationActionName.ForStartButtonDown
                        };
                    }
                    else
                    {
                        keys = new NarrationActionName[]
                        {
                            NarrationActionName.ToNavigateVertical,
                            NarrationActionName.ToConfirmReturn,
                            NarrationActionName.ToHighContrast
                        };
                    }

                    elementType = ElementType.Selection;

                    // The value is read from the parent's detail panel, without color tags, when
                    // it is in use; otherwise from the row's value arrows text.
                    if (parentPauseMenu.usingOptionDetail)
                    {
                        value = RDUtils.RemoveRichTextColorTags(parentPauseMenu.detailValue.text);
                    }
                    else
                    {
                        value = CurrentContentArrows.valueText.text;
                    }
                    break;
                default:
                    Debug.LogError($"New value type {contentData.valueType} was not added");
                    break;
            }
        }

        string description = usesLevelDetail && hasDescription ? RDUtils.RemoveRichTextColorTags(parentPauseMenu.detailDescription.text) : null;
        if (parentPauseMenu.usingOptionDetail)
        {
            description = description.Replace(value.ToString(), "");
        }
        string confirmationString = contentData.needsConfirmation ? " " + RDString.Get("pauseMenu.levelDetail.pressToConfirm") : null;

        Narration.Say(name, NarrationCategory.Navigation, itemIndex, itemsLength, elementType, value, description + confirmationString, false, keys);
    }

    /// <summary>
    /// Outside the editor the action runs immediately. In the editor the menu is hidden first, the
    /// editor gets a chance to save, and the editor's own scene change then runs the action.
    /// </summary>
    void DoSceneChange(Action action)
    {
        scnEditor editor = scnEditor.instance;
        if (editor == null)
        {
            action();
            return;
        }

        parentPauseMenu.Hide();
        editor.CheckIfNeedsToSaveFile(() =>
        {
            editor.DoSceneChange(() =>
            {
                action();
            });
        });
    }

    /// <summary>
    /// One page of rows: its data list, its row objects and arrows keyed by row name, the container
    /// that slides in and out, and its icon on the shared category selector.
    /// </summary>
    public class Category
    {
        public PauseModeName modeName;
        public string localizationKey;
        public RectTransform container;
        public List<PauseMenuContentData> contentsDataList;
        public Dictionary<PauseContentName, GameObject> contentsDict;
        public Dictionary<PauseContentName, PauseModeContentArrows> contentArrowsDict;

        public Image icon;
        public Shadow iconShadow;

        public Category(PauseModeName modeName, string localizationKey, List<PauseMenuContentData> contentsDataList)
        {
            this.modeName = modeName;
            this.contentsDataList = contentsDataList;
            this.localizationKey = localizationKey;
            contentsDict = new Dictionary<PauseContentName, GameObject>();
            contentArrowsDict = new Dictionary<PauseContentName, PauseModeContentArrows>();
        }
    }
}
