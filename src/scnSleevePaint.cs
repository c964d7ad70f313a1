/*
 * Runs the arm-skin painting screen: a player picks one of two saved skins, paints onto a 524×40
 * drawing texture with a crosshair-driven brush, picks palette colours for sleeve, skin, nails and
 * palm lightness, then saves or discards. Start loads both skins for the current slot and shows a
 * splash; a splash button leads through Show and ShowCo, which fade in the editor, load the chosen
 * skin into the shared `texture` and wire every button. Each Update frame handles cancel, hover
 * and drag input and, for Brush and Eraser, draws a cursor overlay and interpolated strokes into
 * `texture`. The `inputBlocked` flag gates input during every fade, `undo` keeps one swappable
 * snapshot, and Done saves before EightBitsEffect(false) fades out to level select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RDTools;
using SeqParams;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Linq;
using UnityEngine;

public class scnSleevePaint : scnBase
{
    private const int zoomFactor = 3;
    private const int viewAreaMinX = 0;

	[Header("Variables")]
	public AnimationData eightBitsAnimation;

    [Header("Objects")]
    public Canvas canvas;
    public RectTransform rtCanvas;
    public SleevePaintCrosshair crosshair;
    public Image mainFader;
    public CameraFilterPack_FX_8bits eightBitsEffect;
    /// <summary>
    /// The tween that animates the static ChangeBrightness value; EightBitsEffect kills it before
    /// starting another so two transitions never drive the value at once.
    /// </summary>
    public Tween eightBitsEffectTransition;
    public Color unselectedColor;
    public Color selectedColor;

    [NonSerialized]
    public RDPlayer currentPlayer;
    /// <summary>
    /// Tool that decides what colour buttons edit and whether Update paints; its enum value also
    /// indexes toolButtons, with Nails mapped onto the Hand button.
    /// </summary>
    private ToolPreset toolPreset;
    private int brushSize;
    /// <summary>
    /// These colour fields are indices into the gc palettes, not colours; UpdateColorPalette reads
    /// one entry per colour button, so each palette needs at least as many entries as colorButtons.
    /// </summary>
    private int brushColor;
    private int skinColor;
    private int sleeveColor;
    private int nailsColor;
    private int handDetail;
    /// <summary>
    /// Kept in 0..1 by the slider clamp in SetLightnessSliderValue; it is also taken from the
    /// loaded skin and written back by Done.
    /// </summary>
    private float palmLightness = 1f;
    /// <summary>
    /// Each getter returns gc's array itself, so the debug input fields in Update change gc's
    /// palette entries directly.
    /// </summary>
    private Color[] brushColors { get { return gc.brushColors; } }
    private Color[] sleeveColors { get { return gc.sleeveColors; } }
    private Color[] skinColors { get { return gc.skinColors; } }
    private Color[] nailColors { get { return gc.nailColors; } }

    [Header("Splash Screen")]
    public GameObject splash;
    public SleevePreview loadPlayer1Preview;
    public SleevePreview loadPlayer2Preview;
    public Button loadPlayer1Button;
    public Button loadPlayer2Button;
    public RectTransform splashContainer;
    public Image fader;

    [Header("Localizables")]
    public Text clearLabel;
    public Text toolLabel;
    public Text sizeButtonsLabel;
    public Text colorButtonsLabel;
    public Text handDetailButtonsLabel;
    public Text lightnessLabel;
    public Text undoLabel;
    public Text title;

    [Header("Preview")]
    public RectTransform preview;
    public RectTransform previewSheetRect;
    public SleevePreview sleevePreview;
    public RectTransform viewArea;
    public Image highlight;
    public Image buttonLeft;
    public Image buttonRight;
    public float speed = 60f;

	[Header("Buttons")]
	public RectTransform[] allButtonContainers;
	public GameObject sizeButtonsContainer;
	public GameObject colorButtonsContainer;
	public GameObject handDetailButtonsContainer;
	public GameObject lightnessSliderContainer;
	public RectTransform colorButtonsPivot;
    public Button[] toolButtons;
    public Button[] sizeButtons;
    public Button[] colorButtons;
	public Button[] handDetailButtons;
	public Slider lightnessSlider;
    public Button undoRedo;
    public Button clearAll;
    public SpriteAnimation clearAllAnimation;
    public Button discard;
    public Button save;
	private RectTransform lightnessSliderDraggableArea;

	[Header("Main Drawing")]
    public RectTransform drawingArea;
    public RawImage sheet_cursor;
    public RawImage hand;
    public RawImage nails;
    public RawImage palm;
    public RectTransform viewableArea;
    public RectTransform sleeve;
    public Image sleeveImage;
    public AudioSource song;
    private AudioSource desktopAmbience;
	public Texture2D texture;
    private Texture2D texture_cursor;
    private float widthRatio;
    private float heightRatio;
    /// <summary>
    /// One-level history: Undo swaps this with the current pixels, so a second Undo restores what
    /// the first removed.
    /// </summary>
    private Color[] undo;
    /// <summary>
    /// Snapshot taken on the frame a stroke starts; it becomes `undo` only if that stroke changed a
    /// pixel.
    /// </summary>
    private Color[] tempUndo;
    /// <summary>
    /// 524×40 fully transparent pixels, built once in Awake and used to wipe both textures;
    /// SetPixels needs its length to match the texture, so it is tied to that size.
    /// </summary>
    private Color[] clearColors;
    /// <summary>
    /// Paired offsets: entry i of X goes with entry i of Y to form one brush pixel. They stay null
    /// until SetBrushSize runs, which ShowCo does before fileLoaded lets Update draw.
    /// </summary>
    private int[] brushOffsetX;
    private int[] brushOffsetY;
    /// <summary>
    /// -1, 0 or +1 (already multiplied by `direction`), set while a pan button is held and applied
    /// per frame in Update.
    /// </summary>
    private float horizontalDirection;
    /// <summary>
    /// True from a press that lands inside the texture until any release; while true, Update paints
    /// every frame.
    /// </summary>
    private bool drawingMode;
    private bool draggingPreview;
	private bool draggingLightnessSlider;
    /// <summary>
    /// The previous frame's crosshair in canvas units, the start point of each frame's stroke
    /// segment.
    /// </summary>
    private Vector3 lastMousePosition = Vector3.zero;
    /// <summary>
    /// Starts true so nothing responds until the opening fade completes; ShowCo, EightBitsEffect
    /// and ExitFromSplash set it again around their transitions.
    /// </summary>
    private bool inputBlocked = true;
    /// <summary>
    /// False on the splash, true once ShowCo finishes setup. Update uses it to choose between
    /// discarding and leaving the splash, and PlaySound stays silent until then, so setup calls
    /// make no sound.
    /// </summary>
    private bool fileLoaded;
    private string buttonSound = "sndMenuPop";
    /// <summary>
    /// Mirror sign for the editor: P2's sleeve and preview get an X scale of -1, and cursor mapping
    /// and panning multiply by this value to match.
    /// </summary>
    private float direction
    {
        get
        {
            if (currentPlayer == RDPlayer.P2)
            {
                return -1;
            }
            return 1;
        }
    }

	[Header("Debug")]
	public Text debugText;
	public InputField brushColorInputField;
	public InputField sleeveColorInputField;

	// Cheat codes

	private static readonly KeyCode[] TransCheatCode =
	{
		KeyCode.T, KeyCode.R, KeyCode.A, KeyCode.N, KeyCode.S, KeyCode.R, KeyCode.I, KeyCode.G, KeyCode.H, KeyCode.T, KeyCode.S
	};

	/// <summary>
	/// Key sequences checked every frame through RDCheatCode; a full match replaces the drawing
	/// with one of gc's drawings.
	/// </summary>
	private static readonly KeyCode[] NbCheatCode =
	{
		KeyCode.N, KeyCode.B, KeyCode.R, KeyCode.I, KeyCode.G, KeyCode.H, KeyCode.T, KeyCode.S
	};

	private RDCheatCode.CheatCode transCheat;
	private RDCheatCode.CheatCode nbCheat;


	/// <summary>
	/// The two skins of the current persistence slot; ShowCo loads and Done saves whichever one
	/// currentPlayer picks.
	/// </summary>
	private ArmSkin armSkinP1;
    private ArmSkin armSkinP2;

    /// <summary>
    /// Builds clearColors once, 524 × 40 = 20960 transparent entries, and finds the lightness
    /// slider's drag area.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        muteWhenGameUnfocused = true;

        // Setup clear colors array once
        int width = 262 * 2;
        int height = 40;

        clearColors = new Color[width * height];
        for (int i = 0; i < clearColors.Length; i++)
        {
            clearColors[i] = Color.clear;
        }

        // The handle's parent rect is the area that slider positions are measured in by
        // CheckDragLightnessArea and SetLightnessSliderValue.
        lightnessSliderDraggableArea = lightnessSlider.handleRect.parent.GetComponent<RectTransform>();
    }

    private void Start()
    {
        base.Start();
        conductor.SetBPM(120);
		// The returned source is kept so EightBitsEffect and ExitFromSplash can fade the ambience
		// out.
		desktopAmbience = conductor.PlaySong("sndDesktopAmbienceStartup", RDUtils.GetMixerGroup("AmbienceParent"), 1f, 0f, true);

		// Load the skins doesn't matter player

		armSkinP1 = Persistence.skins[Persistence.currentSlotIndex, 0];
        // Index 0 is P1 and index 1 is P2 within the current slot.
        armSkinP2 = Persistence.skins[Persistence.currentSlotIndex, 1];

        // Each Load call overwrites `texture`, the colour indices and palmLightness; what the
        // second call leaves is replaced when ShowCo loads the chosen skin again.
        Load(armSkinP1);
        Load(armSkinP2);
        loadPlayer1Preview.SetArmSkin(armSkinP1);
        loadPlayer2Preview.SetArmSkin(armSkinP2);

        Time.timeScale = 1f;

        // Splash screen

		printe("adding listeners");

		loadPlayer1Button.onClick.AddListener(() => { Show(RDPlayer.P1); });
        loadPlayer2Button.onClick.AddListener(() => { Show(RDPlayer.P2); });

        // The screen starts black and fades over one second; input unblocks only in OnComplete, so
        // Show ignores splash clicks until then.
        mainFader.enabled = true;
        mainFader.color = Color.black;
        mainFader.DOFade(0f, 1f).SetEase(Ease.Linear).OnComplete(() => 
        { 
            inputBlocked = false; 
            mainFader.enabled = false; 
        });

		transCheat = new RDCheatCode.CheatCode(TransCheatCode);
		nbCheat = new RDCheatCode.CheatCode(NbCheatCode);

		Narration.Say(RDString.GetJoined("narration.shortPause", "sleevePaint.titleSplash", "sleevePaint.splashInstructions"), NarrationCategory.Notification, false, NarrationActionName.ToExit);
	}

    private void Show(RDPlayer player)
    {
		printe("showshow " + player.ToString());
		// Clicks during the opening fade or an earlier Show are dropped here.
		if (inputBlocked) return;
		// Blocked until ShowCo's 8-bit effect ends, so a second click runs no second setup.
		inputBlocked = true;
		StartCoroutine(ShowCo(player));
    }

    /// <summary>
    /// Timing: the splash scales up and the fader darkens over 0.8 s; at 0.6 s the 8-bit effect
    /// starts with a 0.5 s delay, and at 1.1 s, as its brightness tween begins, the splash is
    /// swapped for the editor. Input is unblocked when that tween completes.
    /// </summary>
    private IEnumerator ShowCo(RDPlayer player)
    {
        splashContainer.DOScale(Vector3.one * 1.4f, 0.8f).SetEase(Ease.InOutQuad);
        fader.enabled = true;
        fader.color = Color.clear;
        fader.DOFade(1f, 0.8f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.6f);

        EightBitsEffect(true);
        yield return new WaitForSeconds(0.5f);

        song.Play();
        crosshair.gameObject.SetActive(true);
        currentPlayer = player;
        splash.SetActive(false);
        // For P2 the sleeve and preview are flipped horizontally through `direction`.
        sleeve.localScale = sleeve.localScale.WithX(direction);
        preview.localScale = preview.localScale.WithX(direction);
        string str = player == RDPlayer.P2 ? "P2" : "P1";
        title.text = RDString.Get("sleevePaint.title" + str);

        #region textures and other initialization stuff
        Color semiTransparentColor = Color.white.WithAlpha(0.9f);
        sheet_cursor.color = semiTransparentColor;

        // The preview sheet is half the drawing texture's width.
        int sheetWidth = 262;
        int width = 262 * 2;
        int height = 40;

        previewSheetRect.sizeDelta = previewSheetRect.sizeDelta.WithX(sheetWidth);
        highlight.color = new Color(1, 1, 1, .12f);

        // The cursor overlay matches the drawing's size so the same pixel coordinates address
        // both.
        texture_cursor = new Texture2D(width, height);
        texture_cursor.filterMode = FilterMode.Point;

        // The undo buffer starts fully transparent, so an Undo before any change swaps in a blank
        // drawing.
        undo = new Color[width * height];
        for (int i = 0; i < clearColors.Length; i++)
        {
            undo[i] = Color.clear;
        }

        ClearCursorTexture();
        ClearAll();

        var finalResolution = sleeve.sizeDelta;

        // Canvas units per texture pixel; for example a sleeve 1572 units wide gives 1572 / 524 =
        // 3, so one drawn pixel spans three canvas units.
        widthRatio = finalResolution.x / width;
        heightRatio = finalResolution.y / height;

        printef("widthRatio {0} heightRatio {1}", widthRatio, heightRatio);

        // The view window is a third of the drawing area's width.
        viewArea.sizeDelta = viewArea.sizeDelta.WithX(drawingArea.rect.width / 3);

        #endregion
        #region event listeners

        int brushColorIndex = 0;
        foreach (var colorButton in colorButtons)
        {
            // The copy gives each listener its own index; capturing brushColorIndex itself would
            // leave every button reading its final value.
            int captured = brushColorIndex;

            colorButton.onClick.AddListener(
            () =>
            {
                var color = colorButton.GetComponent<Image>().color;
                bool makeSound = true;
                // Picking a colour with Eraser active switches back to Brush, so choosing a colour
                // always lets the player paint with it.
                if (toolPreset == ToolPreset.Brush || toolPreset == ToolPreset.Eraser)
                {
                    // The click sound only plays when the choice actually changes.
                    makeSound = brushColor != captured;
                    SetToolPreset(ToolPreset.Brush);
                    brushColor = captured;
                }
                else if (toolPreset == ToolPreset.Hand)
                {
                    makeSound = skinColor != captured;
                    skinColor = captured;
                    UpdateSkinColor();
                }
                else if (toolPreset == ToolPreset.Sleeve)
                {
                    makeSound = sleeveColor != captured;
                    sleeveColor = captured;
                    UpdateSleeveColor();
                }
                else if (toolPreset == ToolPreset.Nails)
                {
                    makeSound = nailsColor != captured;
                    nailsColor = captured;
                    UpdateNailsColor();
                }

                SetSelectedColorBorder(captured);
                if (makeSound) PlaySound(buttonSound);
            });
            brushColorIndex++;
        }

        // currentPlayer was set above, so this reloads the chosen skin's drawing and colour
        // indices.
        ArmSkin armSkin = currentPlayer == RDPlayer.P1 ? armSkinP1 : armSkinP2;
        Load(armSkin);
        UpdateSleeveAndSheet();
        UpdateSkinColor();
        UpdateSleeveColor();
        UpdateNailsColor();
        SetSelectedColorBorder(brushColor);

        // A copy of the material is made so the drawing and tint are set on this image only, not
        // on the shared asset.
        Material mainMaterial = Instantiate(sleeveImage.material);
        printe("texture filtering: " + texture.filterMode.ToString());
        mainMaterial.SetTexture("_Drawing", texture);
        mainMaterial.SetColor("_TintColor", Color.white);
        sleeveImage.material = mainMaterial;
		sheet_cursor.texture = texture_cursor;

		sleevePreview.SetTexture(texture);

		undoRedo.onClick.AddListener( () =>
		{
			Undo();
		});

        clearAll.onClick.AddListener(() =>
        {
            PlaySound(buttonSound);
            ClearAll();
        });

		// Button order matches the enum: 0 Brush, 1 Eraser, 2 Hand, 3 Sleeve.
		toolButtons[0].onClick.AddListener(() =>
		{
			SetToolPreset(ToolPreset.Brush);
		});

		toolButtons[1].onClick.AddListener(() =>
		{
			SetToolPreset(ToolPreset.Eraser);
		});

		toolButtons[2].onClick.AddListener(() =>
		{
			// Opening the hand tool always returns to skin detail, without a sound.
			SetToolPreset(ToolPreset.Hand);
			SetHandDetail(0);
		});

		toolButtons[3].onClick.AddListener(() =>
		{
			SetToolPreset(ToolPreset.Sleeve);
		});

		sizeButtons[0].onClick.AddListener(() =>
		{
			SetBrushSize(0);
		});

		sizeButtons[1].onClick.AddListener(() =>
		{
			SetBrushSize(1);
		});

		sizeButtons[2].onClick.AddListener(() =>
		{
			SetBrushSize(2);
		});

		// The two detail buttons switch between the Hand and Nails presets through SetHandDetail.
		handDetailButtons[0].onClick.AddListener(() =>
		{
			SetHandDetail(0, true);
		});

		handDetailButtons[1].onClick.AddListener(() =>
		{
			SetHandDetail(1, true);
		});

        discard.onClick.AddListener(() =>
        {
            DiscardChanges();
        });

        // The click sound plays even when the save is refused because input is blocked.
        save.onClick.AddListener(() =>
        {
            PlaySound(buttonSound);
            if (inputBlocked)
            {
                return;
            }
            Done();
        });

		#endregion

        // Sets the initial tool, brush and detail; SetBrushSize fills brushOffsetX before
        // fileLoaded lets Update read it.
        SetToolPreset(ToolPreset.Brush);
        SetBrushSize(0);
        SetHandDetail(0);

		// CJK text needs another layout: labels and button rows move, and the raised colour-row
		// height is replaced before SetToolPreset next uses it.
		if (RDString.isCJK)
		{
			foreach (UnityEngine.UI.Text text in new UnityEngine.UI.Text[] {clearLabel, toolLabel, sizeButtonsLabel, handDetailButtonsLabel, colorButtonsLabel, undoLabel})
			{
				var rt = text.GetComponent<RectTransform>();

				rt.anchoredPosition = rt.anchoredPosition.WithY(8f);
			}

			foreach (UnityEngine.RectTransform rt in allButtonContainers)
			{
				rt.anchoredPosition = rt.anchoredPosition.WithY(-29f);
			}

			colorButtonRaisedHeight = -10f;

			lightnessSlider.GetComponent<RectTransform>().AnchorPosY(-1f);
		}

		// Set last so Update's raycasting, drawing and cancel handling only begin once setup is
		// done.
		fileLoaded = true;
    }

    /// <summary>
    /// Leaves without saving: the fade-out in EightBitsEffect ends with a scene switch.
    /// </summary>
    private void DiscardChanges()
    {
        PlaySound(buttonSound);
        if (inputBlocked)
        {
            return;
        }
        EightBitsEffect(false);
    }

    /// <summary>
    /// With show true, ChangeBrightness goes from -1 to 0 after a 0.5 s delay, then the effect is
    /// disabled and input unblocked. With show false it goes from 0 to -1 at once, input is
    /// blocked, music and ambience fade, and the scene switches on completion when quit is true.
    /// </summary>
    private void EightBitsEffect(bool show, bool quit = true)
    {
        int brightness = show ? -1 : 0;
        int brightnessStart = show ? 0 : -1;
        float delay = show ? 0.5f : 0f;

        eightBitsEffect.Brightness = brightness;
        eightBitsEffect.enabled = true;
        // Kill(false) stops the old tween without running its OnComplete, so an interrupted
        // transition neither unblocks input nor switches scene.
        if (eightBitsEffectTransition != null) eightBitsEffectTransition.Kill(false);

        if (!show)
        {
            inputBlocked = true;
            song.DOFade(0f, eightBitsAnimation.duration);
            desktopAmbience.DOFade(0f, eightBitsAnimation.duration);
        }

        // The tween starts from this value and runs toward brightnessStart, so the names read
        // backwards: show goes -1 → 0.
        CameraFilterPack_FX_8bits.ChangeBrightness = brightness;
        eightBitsEffectTransition = DOTween.To(() => { return CameraFilterPack_FX_8bits.ChangeBrightness; }, x => CameraFilterPack_FX_8bits.ChangeBrightness = x, brightnessStart, eightBitsAnimation.duration).SetEase(eightBitsAnimation.ease).SetDelay(delay).OnComplete(() => {
            if (show)
            {
                eightBitsEffect.enabled = false;
                inputBlocked = false;
				return;
			}

			if (quit)
			{
				SwitchScene();
			}
        });
    }

    /// <summary>
    /// The cursor is made visible again before leaving for level select.
    /// </summary>
    private void SwitchScene()
    {
        Cursor.visible = true;
        GoToLevelSelect();
    }

    // Puts the drawing into the texture
    private void Load(ArmSkin armSkin)
    {
        // A drawing of another size is cropped to the overlap and copied into a blank 524×40
        // texture. A 428×30 drawing lands at offset (6,4), covering x 6..433 and y 4..33; other
        // sizes go to the origin. A same-size drawing is copied whole, and a missing drawing gives
        // a blank texture.
        armSkin.Load();

        int width = 262 * 2;
        int height = 40;

        if (armSkin.drawing != null)
        {
            Texture2D armSkinDrawing = armSkin.drawing;
            if (armSkinDrawing.width != width || armSkinDrawing.height != height)
            {
                RDBaseDllDummy.printem(string.Format("t.w {0}/{1}, h {2}/{3}", armSkinDrawing.width, width, armSkinDrawing.height, height));
                var smallerW = Math.Min(armSkinDrawing.width, width);
                var smallerH = Math.Min(armSkinDrawing.height, height);
                var colorsArray = armSkinDrawing.GetPixels(0, 0, smallerW, smallerH);

                Int2 point;
                if(armSkinDrawing.width == 428 && armSkinDrawing.height == 30)
                {
                    point = new Int2(6,4);
                }
                else
                {
                    point = new Int2(0,0);
                }

                // This local shadows the field until it is stored at the end of the branch.
                Texture2D texture = new Texture2D(width, height);
                texture.SetPixels(clearColors);
                texture.SetPixels(point.x, point.y, smallerW, smallerH, colorsArray);
                texture.Apply();

                this.texture = texture;
            }
            else
            {
                // Same format and no mipmaps, as CopyTexture needs both textures to match.
                this.texture = new Texture2D(armSkinDrawing.width, armSkinDrawing.height, armSkinDrawing.format, 0, false);
                Graphics.CopyTexture(armSkinDrawing, this.texture);
            }

            printe("filterMode is Point");

            this.texture.filterMode = FilterMode.Point;
        }
        else
        {
            printe("here");

            this.texture = new Texture2D(width, height);
            this.texture.SetPixels(clearColors);
            this.texture.Apply();
        }

        // Saved colours are turned back into palette indices by nearest match.
        sleeveColor = GetClosestColor(armSkin.sleeveColor, sleeveColors);
        skinColor   = GetClosestColor(armSkin.skinColor, skinColors);
        nailsColor  = GetClosestColor(armSkin.nailsColor, nailColors);

        palmLightness = armSkin.palmLightness;
    }

    /// <summary>
    /// Squared RGB distance with alpha ignored; the square root is skipped because only comparisons
    /// use it.
    /// </summary>
    private float ColorDistance(Color ca, Color cb)
    {
        float a = Mathf.Abs(ca.r - cb.r);
        float b = Mathf.Abs(ca.g - cb.g);
        float c = Mathf.Abs(ca.b - cb.b);

        return a * a + b * b + c * c;
    }

    /// <summary>
    /// Returns the index of the nearest palette colour. With strict &lt; the first of equal matches
    /// wins, and an empty list returns 0. Example: (0.9,0.1,0.1) against [black, red] scores 0.83
    /// and 0.03, so the result is 1.
    /// </summary>
    public int GetClosestColor(Color temp, Color[] colorList)
    {
        int redValue = 0;
        int lowest = 0;
        
        float distance = float.PositiveInfinity;

        foreach (Color color in colorList)
        {
            float trial = ColorDistance(temp, color);
            if (trial < distance)
            {
				lowest = redValue;
                distance = trial;
            }
            redValue++;
        }

		return lowest;
    }

    /// <summary>
    /// Only the chosen button's first child is shown, tinted with the inverse of the button colour
    /// so it stays visible: (0.2,0.6,1) gives (0.8,0.4,0). An index past the last button shows no
    /// border.
    /// </summary>
    private void SetSelectedColorBorder(int index)
    {
		int colorIndex = 0;
		foreach (var cb in colorButtons)
        {
			Transform ch = cb.transform.GetChild(0);
            bool capturedIndexEqualsColorIndex = colorIndex == index;
            ch.gameObject.SetActive(capturedIndexEqualsColorIndex);
            if (capturedIndexEqualsColorIndex)
            {
                Color col = cb.GetComponent<Image>().color;
                ch.GetComponent<Image>().color = new Color(1f - col.r, 1f - col.g, 1f - col.b, 1f);
            }
			colorIndex++;
        }
    }

    /// <summary>
    /// Grows the indicator by 8 units on both axes and shifts it by 4, so it frames the target with
    /// a 4-unit margin.
    /// </summary>
    private void SetIndicatorAroundRectTransform(RectTransform indicator, RectTransform target)
    {
        indicator.anchoredPosition = new Vector2(-4 + target.anchoredPosition.x, 4 + target.anchoredPosition.y);
        indicator.sizeDelta = new Vector2(target.sizeDelta.x + 8, target.sizeDelta.y + 8);
    }

    private void ClearCursorTexture()
    {
        texture_cursor.SetPixels(clearColors);
        texture_cursor.Apply();
    }

    private void SetToolPreset(ToolPreset preset)
    {
        // Nails has no button of its own and lights the Hand button, so every enum value maps to
        // one of the four tool buttons.
        var currentButtonToolI =    toolPreset == ToolPreset.Nails  ? ToolPreset.Hand : toolPreset;
        var nextButtonToolI =       preset == ToolPreset.Nails      ? ToolPreset.Hand : preset;
        toolButtons[(int)currentButtonToolI].GetComponent<Image>().color = unselectedColor;
        toolButtons[(int)nextButtonToolI].GetComponent<Image>().color = selectedColor;

        // No sound when only Hand and Nails swap; SetHandDetail plays its own.
        if (currentButtonToolI != nextButtonToolI)
        {
            PlaySound(buttonSound);
        }

        toolPreset = preset;
        Color[] colorList = null;
        bool colorButtonsContainerActive = true;
        bool sizeButtonsContainerActive = true;
        bool handDetailButtonsContainerActive = false;
        bool lightnessSliderContainerActive = false;
        int colorValue = 0;
        if (preset == ToolPreset.Brush || preset == ToolPreset.Eraser)
        {
            colorValue = brushColor;
            colorList = brushColors;
            colorButtonsLabel.text = RDString.Get("sleevePaint.brushColor");
        }
        else if (preset == ToolPreset.Hand)
        {
            // Non-painting tools clear the cursor overlay, as Update only redraws it for Brush and
            // Eraser.
            ClearCursorTexture();
            colorValue = skinColor;
            colorList = skinColors;
            sizeButtonsContainerActive = false;
            handDetailButtonsContainerActive = true;
            lightnessSliderContainerActive = true;
            colorButtonsLabel.text = RDString.Get("sleevePaint.skinColor");
        }
        else if (preset == ToolPreset.Nails)
        {
            ClearCursorTexture();
            colorValue = nailsColor;
            colorList = nailColors;
            sizeButtonsContainerActive = false;
            handDetailButtonsContainerActive = true;
            colorButtonsLabel.text = RDString.Get("sleevePaint.nailsColor");
        }
        else if (preset == ToolPreset.Sleeve)
        {
            ClearCursorTexture();
            colorValue = sleeveColor;
            colorList = sleeveColors;
            sizeButtonsContainerActive = false;
            colorButtonsLabel.text = RDString.Get("sleevePaint.sleeveColor");
        }

        colorButtonsContainer.SetActive(colorButtonsContainerActive);
        sizeButtonsContainer.SetActive(sizeButtonsContainerActive);
        handDetailButtonsContainer.SetActive(handDetailButtonsContainerActive);
        lightnessSliderContainer.SetActive(lightnessSliderContainerActive);
        if (colorButtonsContainerActive)
        {
            UpdateColorPalette(colorList);
            SetSelectedColorBorder(colorValue);
            // The slider is synced to palmLightness here even when it is hidden.
            lightnessSlider.value = palmLightness;

			// The colour row moves up while the lightness slider is visible.
			colorButtonsPivot.AnchorPosY(lightnessSliderContainerActive ? colorButtonRaisedHeight : colorButtonStartHeight);
		}
    }

    private void UpdateColorPalette(Color[] colorList)
    {
		int colorIndex = 0;
       
		foreach (var cb in colorButtons)
        {   
			// Alpha is forced to 1 so the buttons stay opaque whatever alpha the palette entry
			// has.
			cb.GetComponent<Image>().color = colorList[colorIndex].WithAlpha(1f);
			colorIndex++;
        }
    }

	private float colorButtonStartHeight = -15f;
	private float colorButtonRaisedHeight = -12f;

	void Update()
	{
		base.Update();

		// Cancel discards in the editor and leaves from the splash; it is ignored while input is
		// blocked.
		if (RDInput.cancelPress)
		{
			if (!inputBlocked)
			{
				if (fileLoaded)
				{
					DiscardChanges();
					return;
				}
				else
				{
					ExitFromSplash();
					return;
				}
			}
		}

		// Runs even if the input is blocked
		
		EventSystem eventSystem = EventSystem.current;
        // Nothing below runs on the splash.
        if ((eventSystem == null) || (!fileLoaded))
            return;

		// UI is raycast at the crosshair position, not the mouse, to find which elements it is
		// over.
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current){pointerId = -1};
        eventDataCurrentPosition.position = crosshair.screenPosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

		bool isOverClearButton = false;

		// The clear button is found by its GameObject name. Its animation loops while hovered and,
		// once left, stops at the end of its loop.
		foreach (RaycastResult result in results)
        {
			if (result.gameObject.name == "clear") {
				clearAllAnimation.stopOnLoopEnding = false;
				clearAllAnimation.playing = true;
				isOverClearButton = true;
			}
        }

		if (!isOverClearButton)
		{
			clearAllAnimation.stopOnLoopEnding = true;
		}

		// While a debug field has focus its hex text is written every frame into the current
		// palette entry.
		if (brushColorInputField.isFocused)
		{
			brushColors[brushColor] = RXUtils.HexToColor(brushColorInputField.text);
			UpdateColorPalette(brushColors);
			printe("update color palette to color: " + brushColors[brushColor].ToString());
		}

		if (sleeveColorInputField.isFocused)
		{
			sleeveColors[sleeveColor] = RXUtils.HexToColor(sleeveColorInputField.text);
			UpdateColorPalette(sleeveColors);
			printe("update sleeve palette to color: " + sleeveColors[sleeveColor].ToString());
		}

		// Everything after this needs an open, unblocked editor.
		if (inputBlocked)
		{
			return;
		}

        #region Input

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SetToolPreset(ToolPreset.Brush);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SetToolPreset(ToolPreset.Eraser);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SetToolPreset(ToolPreset.Hand);
            SetHandDetail(0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SetToolPreset(ToolPreset.Sleeve);
        }

        if (horizontalDirection != 0f)
        {
            // Panning runs at `speed` units per second; at 60 and a 0.016 s frame it moves about
            // 0.96 units.
            float previewX = viewArea.anchoredPosition.x + horizontalDirection * speed * Time.deltaTime;
            SetViewAreaX(previewX);
        }

        CheckDragPreviewArea();

		CheckDragLightnessArea();

		#endregion

        float aspectRatio = ((Screen.width * 1f) / Screen.height);

        #region Set Texture

        if (toolPreset == ToolPreset.Brush || toolPreset == ToolPreset.Eraser)
        {
            bool mouseDown = (!Input.GetKeyDown(KeyCode.Z) && (RDInput.anyPlayerPress) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1));
            // Holding the right button paints transparent pixels even with Brush.
            bool inverted = Input.GetMouseButton(1);
            bool debugHasDrawn = false;

            bool drawWithWhite = inverted || toolPreset == ToolPreset.Eraser;
            // This local shadows the field, and erasing writes Color.clear so erased pixels become
            // transparent.
            Color brushColor = drawWithWhite ? Color.clear : brushColors[this.brushColor];

            Vector2 mousePosition = crosshair.screenPosition;

            // Converts screen pixels to canvas units. On a 1920×1080 screen with a canvas 360
            // tall, the width is 640, so x 960 becomes 960 / 3 = 320 and y 540 becomes 540 / 3 =
            // 180.
            mousePosition.x /= Screen.width / (rtCanvas.sizeDelta.y * aspectRatio);
            mousePosition.y /= Screen.height / rtCanvas.sizeDelta.y;

            // sheetX and sheetY give the canvas position of the drawing's origin, taken from the
            // sleeve's current pan offset and the drawing area's offset inside its parent.
            float sheetX = Mathf.FloorToInt(sleeve.anchoredPosition.x + 10) + -1;
            float drawingAreaOffsetY = (drawingArea.parent.GetComponent<RectTransform>().sizeDelta.y - drawingArea.sizeDelta.y) / 2f + drawingArea.anchoredPosition.y;
            float sheetY = Mathf.FloorToInt(sleeve.anchoredPosition.y + drawingAreaOffsetY) + -1;

            // Canvas position to texture pixel. With mouse x 320, sheetX 100 and widthRatio 3,
            // (320 − 100) / 3 = 73.3 floors to column 73; for P2, `direction` counts columns from
            // the other side.
            var lastX = Mathf.FloorToInt(direction * (lastMousePosition.x - sheetX) / widthRatio);
            var lastY = Mathf.FloorToInt((lastMousePosition.y - sheetY) / heightRatio);

            #region make crosshair texture

            var currentX = Mathf.FloorToInt(direction * (mousePosition.x - sheetX) / widthRatio);
            var currentY = Mathf.FloorToInt((mousePosition.y - sheetY) / heightRatio);

            // Release is checked before the bounds test, so a stroke that leaves the texture keeps
            // drawingMode until release.
            if (RDInput.anyPlayerRelease || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                drawingMode = false;
            }

            if (MousePositionIsInsideBounds(currentX, currentY, texture))
            {
                if (mouseDown)
                {
                    drawingMode = true;
                }

                // The overlay is wiped and restamped with the brush footprint each frame; erasing
                // shows faint white, since a transparent preview would be invisible.
                texture_cursor.SetPixels(clearColors);

                for (int i = 0; i < brushOffsetX.Length; i++)
                {
                    int capturedX = Mathf.RoundToInt(currentX + (brushOffsetX[i]));
                    int capturedY = Mathf.RoundToInt(currentY + (brushOffsetY[i]));

                    if (MousePositionIsInsideBounds(capturedX, capturedY, texture))
                    {
                        Color c = drawWithWhite ? Color.white.WithAlpha(0.2f) : brushColor;

                        texture_cursor.SetPixel(capturedX, capturedY, c);
                    }
                }
                texture_cursor.Apply();
            }
            else
            {
                texture_cursor.SetPixels(clearColors);
                texture_cursor.Apply();
            }

            #endregion

            if (drawingMode)
            {
                if (mouseDown)
                {
                    // Only the first frame of a stroke takes this snapshot, so later frames keep
                    // the same start point and a whole stroke undoes as one step.
                    this.tempUndo = texture.GetPixels();
                }

                #region brush stuff

                #region Debug things

                debugText.text =
                    string.Format("mousePosition {0}, {1}\n", mousePosition.x, mousePosition.y) +
                    string.Format("sheet {0}, {1}\n", sheetX, sheetY) +
                    string.Format("last {0}, {1}\n", lastX, lastY) +
                    string.Format("current {0}, {1}\n", currentX, currentY) +
                    string.Format("sleeve.anchoredPosition {0}, {1}\n", sleeve.anchoredPosition.x, sleeve.anchoredPosition.y) +
                    string.Format("drawingAreaOffsetX {0}\n", 10f);

                #endregion
                // Steps along the longer axis so a fast move leaves no gaps. From (10,5) to (14,9)
                // it takes 4 steps and stamps (10,5), (11,6), (12,7), (13,8) and (14,9).
                int numIterations = Math.Max(Math.Abs(currentX - lastX), Math.Abs(currentY - lastY));

                for (int i = 0; i <= numIterations; i++)
                {
                    int calculatedX = 0;
                    int calculatedY = 0;
                    if (numIterations == 0)
                    {
                        calculatedX = currentX;
                        calculatedY = currentY;
                    }
                    else
                    {
                        float a = i * 1f / numIterations;
                        calculatedX = Mathf.RoundToInt(Mathf.Lerp(lastX, currentX, a));
                        calculatedY = Mathf.RoundToInt(Mathf.Lerp(lastY, currentY, a));
                    }

                    for (int brushPixel = 0; brushPixel < brushOffsetX.Length; brushPixel++)
                    {
                        int capturedX = calculatedX + brushOffsetX[brushPixel];
                        int capturedY = calculatedY + brushOffsetY[brushPixel];

                        if (MousePositionIsInsideBounds(capturedX, capturedY, texture))
                        {
                            debugHasDrawn = true;

                            texture.SetPixel(capturedX, capturedY, brushColor);
                        }
                    }

                }
                // Strokes wholly outside the texture leave the undo buffer as it was.
                if (debugHasDrawn)
                {
                    undo = tempUndo;
                }

                // Apply uploads all of this frame's SetPixel changes in one go.
                texture.Apply();
                #endregion
            }
        }

		// A cheat replaces the drawing through SetToTexture, so it can be undone.
		if (transCheat.CheckCheatCode())
		{
			SetToTexture(gc.transDrawing);
		}

		if (nbCheat.CheckCheatCode())
		{
			SetToTexture(gc.nbDrawing);
		}

		#endregion

        if (Input.GetKeyDown(KeyCode.Z))
        {
            Undo();
        }

        // Stores this frame's crosshair with the same conversion as above for the next frame's
        // segment; blocked frames return earlier and skip this.
        lastMousePosition = crosshair.screenPosition;
        lastMousePosition.x /= Screen.width / (rtCanvas.sizeDelta.y * aspectRatio);
        lastMousePosition.y /= Screen.height / rtCanvas.sizeDelta.y;
    }

    private bool MousePositionIsInsideBounds(float x, float y, Texture2D texture)
    {
        // Valid pixels have x in [0, width) and y in [0, height); callers pass floored or rounded
        // coordinates.
        return (x >= 0 && x < texture.width && y >= 0 && y < texture.height);
    }

    private void PlaySound(string sound)
    {
        // Silent until setup ends, so the SetToolPreset and SetBrushSize calls in ShowCo make no
        // sound.
        if (fileLoaded)
        {
            scrConductor.PlayImmediatelyIgnoringTimeScale(sound, 0.1f, RDUtils.GetMixerGroup("InterfaceSoundsParent"));
        }
    }

    private void Undo()
    {
        PlaySound(buttonSound);
         
        // Swaps instead of restoring, so the next Undo brings the replaced pixels back.
        var tempColorArray = texture.GetPixels();
        texture.SetPixels(undo);
        texture.Apply();
        undo = tempColorArray;
    }

    private void ClearAll()
    {
        // Only clears when some pixel has nonzero alpha; the pixels are first saved to undo so a
        // clear can be undone, and clearing an already blank drawing keeps the old undo.
        Color32[] colors32 = texture.GetPixels32();
        for (int i = 0; i < colors32.Length; i++)
        {
            if (colors32[i].a != (byte)0)
            {
                printe("clearing");
                undo = texture.GetPixels();
                texture.SetPixels(clearColors);
                texture.Apply();
                return;
            }
        }
        printe("all pixels are clear");
    }

    private void SetBrushSize(int brushSize)
    {
        PlaySound(buttonSound);

        // The previous size's button is deselected by the old index before the field is updated.
        sizeButtons[this.brushSize].GetComponent<Image>().color = unselectedColor;
        sizeButtons[brushSize].GetComponent<Image>().color = selectedColor;

        this.brushSize = brushSize;

        // The small brush is a 2×2 block: (−1,−1), (−1,0), (0,−1) and (0,0), the cursor pixel plus
        // its left and lower neighbours.
        int[] BrushSmallOffsetX = new int[]
        {
            -1,
            -1,
            0, 
            0
        };

        int[] BrushSmallOffsetY = new int[]
        {
            -1,
            0,
            -1,
            0
        };

        int[] BrushMediumOffsetX = new int[]
        {
            27136,
            27392,
            27648,
            15104,
            9984,
            28160,
            27904,
            11264,
            11776,
            12032,
            77568,
            3328,
            8192,
            0,
            0,
            1280,
            1536,
            512,
            3328,
            2048,
            2560,
            4352,
            1024,
            2816,
        };

        int[] BrushMediumOffsetY = new int[]
        {
            1792,
            2048,
            2304,
            2560,
            2816,
            3072,
            3328,
            3584,
            3840,
            4096,
            4352,
            4608,
            4864,
            5120,
            5376,
            5632,
            5888,
            6144,
            6400,
            6656,
            6912,
            7168,
            7424,
            7680,
        };

        int[] BrushLargeOffsetX = new int[]
        {
            1,
            1,
            1,
            1,
            2,
            2,
            2,
            2,
            2,
            2,
            2,
            2,
            3,
            3,
            3,
            3,
            3,
            3,
            4,
            4,
            4,
            4,
            106,
            106,
            100,
            102,
            9,
            27,
            115,
            32,
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            10,
            11,
            12,
            13,
            14,
            15,
            16,
            17,
            18,
            19,
            20,
            21,
            22,
            23,
            24,
            25,
            26,
            27,
            28,
            29,
            30,
            31,
            0,
            304,
            115,
            97,
            109,
            117,
            114,
            97,
            105,
            46,
            0,
            1,
            4,
            11,
            0,
        };

        int[] BrushLargeOffsetY = new int[]
        {
            1,
            2,
            3,
            4,
            -4,
            -3,
            -2,
            -1,
            0,
            1,
            2,
            3,
            -3,
            -2,
            -1,
            0,
            1,
            2,
            -2,
            -1,
            0,
            1,
            19,
            21,
            20,
            0,
            0,
            2,
            5,
            3,
            6,
            7,
            4,
            8,
            1071877689,
            1075605959,
            1068149419,
            1070386381,
            3,
            11,
            4,
            0,
            6,
            3,
            11,
            4,
            309237645,
            1070776451,
            -171798692,
            1072127016,
            -34359738,
            1072527572,
            -1374389535,
            1072750919,
            1065151889,
            1073110581,
            -1236950581,
            1073282547,
            1717986918,
            1073374822,
            1786706395,
            1073575100,
            618475291,
            1073709318,
            1030792151,
            1073796874,
            15,
            66,
            68,
            67,
            23,
            69,
            70,
            0,
            2,
            1,
        };

        // A size other than 0, 1 or 2 keeps the previous offsets.
        if (brushSize == 0)
        {
            brushOffsetX = BrushSmallOffsetX;
            brushOffsetY = BrushSmallOffsetY;
        }
        else if (brushSize == 1)
        {
            brushOffsetX = BrushMediumOffsetX;
            brushOffsetY = BrushMediumOffsetY;
        }
        else if (brushSize == 2)
        {
            brushOffsetX = BrushLargeOffsetX;
            brushOffsetY = BrushLargeOffsetY;
        }
    }

	private void SetHandDetail(int detail, bool setToolPreset=false)
	{
		handDetailButtons[handDetail].GetComponent<Image>().color = unselectedColor;
		handDetailButtons[detail].GetComponent<Image>().color = selectedColor;

		handDetail = detail;

		// Without setToolPreset only the button highlight changes, with no sound or tool switch.
		if (!setToolPreset) return;

		PlaySound(buttonSound);

		// Detail 0 edits the skin through Hand and detail 1 edits the nails.
		if (detail == 0)
		{
			SetToolPreset(ToolPreset.Hand);
		}
		else if (detail == 1)
		{
			SetToolPreset(ToolPreset.Nails);
		}
	}

	public void CheckDragLightnessArea() {
		Vector2 localMousePosition;
		bool isPointerInside = RectTransformUtility.ScreenPointToLocalPointInRectangle(lightnessSliderDraggableArea, crosshair.screenPosition, crosshair.currentCamera, out localMousePosition);
		bool lightnessAreaContainsPointer = lightnessSliderDraggableArea.rect.Contains(localMousePosition);

		// Once a press starts inside the area, dragging continues after the pointer leaves until a
		// release.
		if (draggingLightnessSlider || lightnessAreaContainsPointer)
		{
			if (RDInput.anyPlayerIsPressed || Input.GetMouseButton(0) || Input.GetMouseButton(1))
			{
				draggingLightnessSlider = true;
				// A point that can't be mapped becomes negative infinity, which
				// SetLightnessSliderValue clamps to 0.
				var mx = !isPointerInside ? Vector2.negativeInfinity : localMousePosition;
				SetLightnessSliderValue(mx.x);
				return;
			}
		}

		if (RDInput.anyPlayerRelease || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			draggingLightnessSlider = false;
		}
	}

	private void SetLightnessSliderValue(float x)
	{
		// x is measured from the area's centre. With a width of 100, x −50 gives 0, x 0 gives 0.5
		// and x 25 gives 0.75; values beyond the edges clamp to 0 or 1.
		float lightnessSliderWidth = lightnessSliderDraggableArea.rect.size.x;

		float offset = lightnessSliderWidth / 2f;

		float setTo = (x + offset) / lightnessSliderWidth;
		setTo = Mathf.Clamp(setTo, 0, 1);

		lightnessSlider.value = setTo;
		palmLightness = setTo;

		// The palm tint is recomputed at once so the lightness change shows while dragging.
		UpdateSkinColor();
	}

	// I just want to scroll through the texture when pressing left single click or hold click both left and right, sue me
    public void CheckDragPreviewArea()
    {
        Vector2 localMousePosition;
        bool isPointerInside = RectTransformUtility.ScreenPointToLocalPointInRectangle(viewableArea, crosshair.screenPosition, crosshair.currentCamera, out localMousePosition);
        
        bool previewAreaContainsPointer = viewableArea.rect.Contains(localMousePosition);
        // The highlight shows while the crosshair hovers over the preview.
        highlight.gameObject.SetActive(previewAreaContainsPointer);
        if (draggingPreview || previewAreaContainsPointer)
        {
            if (RDInput.anyPlayerIsPressed || Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                draggingPreview = true;
                Vector2 mx = !isPointerInside ? Vector2.negativeInfinity : localMousePosition;
                // Centres the view window on the pointer: a window 40 wide with the pointer at 100
                // sets x to 80.
                float previewX = mx.x - viewArea.sizeDelta.x / 2f;
                SetViewAreaX(previewX);
                return;
            }
        }
        if (RDInput.anyPlayerRelease || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            draggingPreview = false;
        }
    }

    private void SetViewAreaX(float x)
    {
        // Kept between 2 and the preview width minus the window width, so the window can't leave
        // the preview.
        viewArea.anchoredPosition = new Vector2(Mathf.Clamp(x, 2f, viewableArea.sizeDelta.x - viewArea.sizeDelta.x), viewArea.anchoredPosition.y);
        UpdateSleeveAndSheet();
    }

    private void UpdateSleeveAndSheet()
    {
        float viewAreaX = viewArea.anchoredPosition.x;
        // The sleeve moves three units per unit of window movement, in the opposite direction.
        // With viewAreaX 10, P1 (scale 1) gives 153 − 30 = 123 and P2 (scale −1) gives 183.
        sleeve.anchoredPosition = new Vector2(153f - sleeve.localScale.x * (viewAreaX * 3f), sleeve.anchoredPosition.y);
    }

    void UpdateSleeveColor()
    {
        Color c = sleeveColors[sleeveColor];
        sleeveImage.color = c;
        sleevePreview.SetSleeveColor(c);
    }

    void UpdateSkinColor()
    {
        Color newSkinColor = skinColors[skinColor];
        hand.color = newSkinColor;
        sleevePreview.SetHandColor(newSkinColor);

		// The palm is the skin colour brightened by palmLightness, so changing either one needs
		// this to run again.
		Color newPalmColor = newSkinColor.WithLightnessBoost(palmLightness);
        palm.color = newPalmColor;
        sleevePreview.SetPalmColor(newPalmColor);
    }

    void UpdateNailsColor()
    {
        Color c = nailColors[nailsColor];
        nails.color = c;
        sleevePreview.SetNailsColor(c);
    }
    
    public void PanLeftDown()
    {
        // Multiplied by `direction`, so on P2 the left button pans with +1.
        horizontalDirection = -1f * direction;
        buttonLeft.color = selectedColor;
    }

    public void PanLeftUp()
    {
        horizontalDirection = 0;
        buttonLeft.color = unselectedColor;
    }

    public void PanRightDown()
    {
        horizontalDirection = 1f * direction;
        buttonRight.color = selectedColor;
    }

    public void PanRightUp()
    {
        horizontalDirection = 0;
        buttonRight.color = unselectedColor;
    }

    public void Done()
    {
        ArmSkin armSkin = currentPlayer == RDPlayer.P1 ? armSkinP1 : armSkinP2;
        // Saves colours, not palette indices; Load maps them back to the nearest entry.
        armSkin.Save(texture, sleeveColors[sleeveColor], skinColors[skinColor], nailColors[nailsColor], palmLightness);
        EightBitsEffect(false);
    }

    public void ExitFromSplash()
    {
        // Disabling the EventSystem stops further clicks during the fade.
        inputBlocked = true;
        EventSystem.current.enabled = false;
        if (!mainFader.enabled)
        {
            mainFader.enabled = true;
            mainFader.color = Color.clear;
        }
        else
        {
            // Still in the opening fade: killing it skips the OnComplete that would unblock input,
            // and the fade to black continues from the current colour.
            mainFader.DOKill(false);
        }

		desktopAmbience.DOFade(0f, 1f);
		mainFader.DOFade(1f, 1f)
			.SetEase(Ease.InOutSine)
			.OnComplete(() =>
			{
				SwitchScene();
			});
	}

	void SetToTexture(Texture2D newTex)
	{
		Debug.Log(1);
		// newTex must have the same pixel count as `texture` for SetPixels; the previous pixels
		// become the undo step.
		this.tempUndo = texture.GetPixels();
		texture.SetPixels(newTex.GetPixels());

		this.undo = tempUndo;
		texture.Apply();
	}

	/// <summary>
	/// The order matters: the first four values index toolButtons, and Nails, last, is shown on the
	/// Hand button.
	/// </summary>
	private enum ToolPreset
	{
		Brush,
		Eraser,
		Hand,
		Sleeve,
		Nails
	}
}
