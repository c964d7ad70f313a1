/*
 * Drives the on-screen effects for the rooms and the HUD camera: black and white overlays that
 * fade, flash and strobe, animated tiled backgrounds, spotlight, letterbox and matrix quads,
 * sprite shader modes, lyric and floating text, camera filters, bass-drop distortion, and window
 * resolution handling. Most effects take a room index, where TopCameraIndex (-1) picks the HUD
 * camera and its full-screen overlay. Many have an overload that takes a beat and wraps the
 * immediate call in scrExecuteOnCertainBeat.Add. Awake registers the instance in RDBase.Vfx and
 * builds the overlay, Start colours it and reads the flash and dimming settings, and the first
 * Update sizes it and builds the helper quads, so spotlight, letterbox and matrix calls depend on
 * that frame having run. LoadGameEffects must run before the flash-text methods, and the static
 * members handle resolution scaling, fullscreen switching and a shared texture cache.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ImageConversion = UnityEngine.ImageConversion;
using System.IO;
using Newtonsoft.Json;
using RDTools;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Input = UnityEngine.Input;
using KeyCode = UnityEngine.KeyCode;

/// <summary>
/// scrVfxControl controls the room's background, visual effects, and any video post-processing filters. 
/// </summary>
public class scrVfxControl : RDBase
{
    /// <summary>
    /// Multiplier on the spotlight's default width that gives its wide-open X scale.
    /// SpotlightFocusIn shrinks from this width down to the default, and SpotlightOpenAllTheWay
    /// grows up to it before hiding the spotlight.
    /// </summary>
    private const float SpotlightScaleXFactor = 40f;
    /// <summary>
    /// Room index that selects the HUD camera and its full-screen overlay instead of a room;
    /// GetRoomOverlay, GetCamera, SetSpriteMode and GetForegroundTextureLayer all branch on it.
    /// </summary>
    public const int TopCameraIndex = -1;

    /// <summary>
    /// Smallest canvas multiple a window may use. CycleWindowResolutions falls back to it, and
    /// SetResolutionWithScale never goes below MinWindowWidth x MinWindowHeight, which is 704 x
    /// 396.
    /// </summary>
    public const int MinimumResolutionScale = 2;
    public const int CanvasWidth = 352;
    public const int CanvasHeight = 198;
    public static readonly Vector2Int CanvasSize = new Vector2Int(352, 198);
    /// <summary>
    /// 16:9 is about 1.778, used to fit full-resolution render textures and the default fullscreen
    /// height to the display.
    /// </summary>
    public const float DefaultAspectRatio = 16 / 9f;

    public const int MinWindowWidth = CanvasWidth * MinimumResolutionScale;
    public const int MinWindowHeight = CanvasHeight * MinimumResolutionScale;

    public const int AllRooms = -1;
    /// <summary>
    /// Passing this as the scale to CreateRenderTexture requests the screen-fitted size instead of
    /// a canvas multiple.
    /// </summary>
    public const int FullResolutionRenderTexture = 0;

    private static scrVfxControl _instance;

    /// <summary>
    /// Lazy lookup: the first non-null result of FindObjectOfType is cached; while none exists in
    /// the scene it returns null and searches again on the next access.
    /// </summary>
    public static scrVfxControl instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<scrVfxControl>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Logical canvas width in world units; centring code throughout uses half of it (176) together
    /// with half of RDHeight (99).
    /// </summary>
    public readonly float RDWidth = 352;
    public float RDHeight
    {
        get { return 198; }
    }

    // Rounded to prevent weird pixel offsets
    public int RDWidthInt { get { return Mathf.RoundToInt(RDWidth); } }

    // Rounded to prevent weird pixel offsets
    public int RDHeightInt { get { return Mathf.RoundToInt(RDHeight); } }

    /// <summary>
    /// Camera accessors forward to the game manager and the game, so they only work once those
    /// exist.
    /// </summary>
    public Camera hudCamera { get { return gm.hudCamera; } }

    public RDCamera hudRDCamera { get { return gm.hudRDCamera; } }

    public RDRoom[] rooms { get { return game.rooms; } }

    /// <summary>
    /// Sprite collection that AddBgGeneric reads every background frame from.
    /// </summary>
    public tk2dSpriteCollectionData scBackground;
    public tk2dSpriteCollectionData scLevelElements;

    /// <summary>
    /// Every background built by AddBgGeneric is appended here, and RemoveBackground takes it out
    /// again.
    /// </summary>
    [NonSerialized]
    public List<Background> backgrounds = new List<Background>();
    [Header("Prefabs")]
    public GameObject quad;
    public GameObject hitStripPrefab;
    public GameObject spotlightPrefab;
    public GameObject letterboxPrefab;
    public GameObject matrixModePrefab;
    public GameObject shadowModePrefab;
    public GameObject shockwavePrefab;
    public GameObject lyricsPrefab;
    public GameObject lyricsSmallPrefab;
    public GameObject particleSpawnerPrefab;
    public GameObject invertedSpotlightsPrefab;
    public GameObject sevenBeatArmyPrefab;
    public GameObject scrollyTextPrefab;
    public GameObject lightStripPrefab;
    public GameObject snowPrefab;
    public GameObject diamondsParticleSystemPrefab;
    public GameObject sparklineBalloonsPrefab;

    [NonSerialized]
    public Background fxNoise;

    [NonSerialized]
    public Background fxGlitch;

    [NonSerialized]
    public scrQuad hudCameraOverlay;

    [NonSerialized]
    public Transform topObjects;

    [NonSerialized]
    public RDTiledBackground customForeground;

    // VIDEO POST-PROCESSING FILTERS

    private GameObject letterboxTop;
    /// <summary>
    /// Both letterbox bars are created in the first Update; ShowLetterbox reads their activeSelf,
    /// so it cannot run before that.
    /// </summary>
    private GameObject letterboxBottom;

    private GameObject spotlight;

    public GameObject uiFxGlitch;
    //Flash Text
    public TextMesh[] flashText;
    /// <summary>
    /// Taken from the game in LoadGameEffects; the FlashTextUI methods write straight into it.
    /// </summary>
    private Text flashTextUI;

    /// <summary>
    /// Set once by InitializeSpotlight; every spotlight method resets or animates the X scale
    /// relative to it.
    /// </summary>
    private float defaultSpotlightWidth;

    /// <summary>
    /// Created by InitializeMatrixMode. The matrixMode and matrixModeColor setters dereference it,
    /// so they fail until the first Update has run.
    /// </summary>
    private GameObject matrixModeQuad;
    public Color _matrixModeColor;

    /// <summary>
    /// Shared shader values that SetSpriteMode copies into for the HUD index. The glow setters
    /// write single fields, and ResetEffects swaps in a fresh default instance.
    /// </summary>
    public RDShaderProperties globalShaderData = new RDShaderProperties();

    [NonSerialized]
    public float backgroundDimming;

    private bool _matrixMode = false;

    [NonSerialized]
    public float roomsAnimationDuration = 1f;

    [NonSerialized]
    public float scrollXMultiplier = 1;
    [NonSerialized]
    public float scrollYMultiplier = 1;

    [NonSerialized]
    public bool hiResVideoBloom = true;

    [NonSerialized]
    public bool hiResShockwaves = true;


    public OneshotSpotlights oneshotSpotlights;
    /// <summary>
    /// Instantiated on first use by the infiniteZoom setter; null until then, so the getter reports
    /// false.
    /// </summary>
    public RDSevenBeatArmy sevenBeatArmy;

    [NonSerialized]
    public bool firstFrame = true;

    [NonSerialized]
    public float flashIntensity = 1f;

    /// <summary>
    /// Floating texts keyed by the id given to the second MakeLyrics overload; AdvanceLyricsText
    /// looks them up here.
    /// </summary>
    public Dictionary<int, LyricsGame> allLyrics;
    [NonSerialized]
    public bool ScaleBackgroundsAndRows = false;

    [NonSerialized]
    public int lastBackgroundOrder = 0;
    /// <summary>
    /// Obstruction last registered by AddObstruction with overwriteLast; it is destroyed when a
    /// newer one replaces it.
    /// </summary>
    private Background currentObstruction;

    /// <summary>
    /// Palette index last chosen by CycleOverlayColor; it starts at 0, so the first cycle never
    /// picks index 0.
    /// </summary>
    private int currentCycleColorID;

    [NonSerialized]
    public string debugText = "";

    /// <summary>
    /// Write-only; sets the border colour in globalShaderData, and spriteGlowPower sets the glow
    /// power the same way.
    /// </summary>
    public Color spriteGlowColor
    {
        set
        {
            globalShaderData.borderColor = value;
        }
    }

    public float spriteGlowPower
    {
        set
        {
            globalShaderData.glowPower = value;
        }
    }

    //=====SHADERS=====//

    private uint[] ColorPalette = new uint[] {
        262144,
        327680,
        393216,
        458752,
        0,
        0,
        17096,
        17094,
        17092,
        17090,
        17088,
    };

    /// <summary>
    /// The setter pushes the colour into the quad's material under "_Tint"; Renderer.material gives
    /// this renderer its own material instance.
    /// </summary>
    public Color matrixModeColor
    {
        get { return _matrixModeColor; }
        set
        {
            _matrixModeColor = value;
            matrixModeQuad.GetComponent<Renderer>().material.SetColor("_Tint", _matrixModeColor);
        }
    }

    /// <summary>
    /// The flag and the quad's active state are set together, so the getter matches what is on
    /// screen as long as only this setter toggles the quad.
    /// </summary>
    public bool matrixMode
    {
        get { return _matrixMode; }
        set
        {
            _matrixMode = value;
            matrixModeQuad.SetActive(value);
        }
    }

    private bool mInvertScreen;
    /// <summary>
    /// Any request is forced to false inside the accessibility scope while flashIntensity is below
    /// 0.3. For example, with intensity 0.2, setting true leaves the filter off and the getter
    /// reports false.
    /// </summary>
    public bool invertScreen
    {
        get => mInvertScreen;
        set
        {
            if (RDUtils.IsInAccessibilityScope() && flashIntensity < 0.3f)
            {
                value = false;
            }

            mInvertScreen = value;
            // GetComponent does not add the filter, so the HUD camera is expected to carry
            // CameraFilterPack_Color_Invert already; InvertScreenColors uses GetOrAddComponent
            // instead.
            hudCamera.GetComponent<CameraFilterPack_Color_Invert>().enabled = value;
        }
    }

    /// <summary>
    /// Reports on only when the army exists and its component is enabled. The setter creates it
    /// under parentContainer on first use, then switches both the component and its effect.
    /// </summary>
    public bool infiniteZoom
    {
        get
        {
            return sevenBeatArmy != null && sevenBeatArmy.enabled;
        }
        set
        {
            if (sevenBeatArmy == null)
            {
                sevenBeatArmy = Instantiate(sevenBeatArmyPrefab, gm.parentContainer).GetComponent<RDSevenBeatArmy>();
            }

            sevenBeatArmy.enabled = value;
            sevenBeatArmy.EnableEffect(value);
        }
    }

    //=====FUNCTIONS=====//

    private void Awake()
    {
        // The level-element collection's dictionary is prepared first, and RDBase.Vfx is pointed
        // here so code using Vfx reaches this instance.
        scLevelElements.inst.InitDictionary();
        RDBase.Vfx = this;
        topObjects = CreateIfNotFound("TopObjects", null).transform;

        // The HUD overlay is a quad clone parented under topObjects.
        hudCameraOverlay = RDUtils.Instantiate(quad, "FullscreenOverlay", true).GetComponent<scrQuad>();
        hudCameraOverlay.transform.parent = topObjects;
        // Queue 3000 is the start of Unity's transparent range, so the overlay draws after opaque
        // geometry.
        hudCameraOverlay.GetComponent<Renderer>().material.renderQueue = 3000;

        RDShaderProperties.Setup();
        allLyrics = new Dictionary<int, LyricsGame>();
    }

    private void Start()
    {
        // The overlay is always black at rest; visibility comes from its alpha, which the fade and
        // blackout methods change.
        hudCameraOverlay.sprite.color = Color.black;
        hudCameraOverlay.gameObject.layer = GC.GameHUDLayer;

        // Both settings are stored as percentages and converted to fractions here.
        flashIntensity = Persistence.GetFlashIntensity() * 0.01f;
        backgroundDimming = 1 - Persistence.GetBackgroundDimming() * 0.01f;
    }

    private void Update()
    {
        // After the first frame this returns at once, so the setup below runs exactly once.
        if (!firstFrame)
        {
            return;
        }

        firstFrame = false;

        // These create the letterbox, spotlight and matrix quads under topObjects; every method
        // that touches them depends on this having run.
        InitializeLetterbox();
        InitializeSpotlight();
        InitializeMatrixMode();

        // On level select the overlay is sized from the world camera as height = 2 *
        // orthographicSize + 1 and width = height * aspect + 1. For example, size 99 at 16:9 gives
        // a height of 199 and a width of about 354.8.
        if (scnBase.instance is scnLevelSelect levelSelect)
        {
            Camera worldCamera = levelSelect.wrldCamera;
            float height = (2f * worldCamera.orthographicSize) + 1.0f;
            float width = (height * worldCamera.aspect) + 1.0f;

            hudCameraOverlay.GetComponent<tk2dSprite>().scale = new Vector3(width, height, 1);
        }
        else
        {
            // The bounds evaluate to -353, -199, 353 and 199, which covers twice the 352 x 198
            // canvas around the origin plus one unit on each side.
            hudCameraOverlay.SetSquare(
                Mathf.CeilToInt(-RDWidth * 0.5f * 2) - 1,
                Mathf.CeilToInt(-RDHeight * 0.5f * 2) - 1,
                Mathf.CeilToInt(RDWidth * 0.5f * 2) + 1,
                Mathf.CeilToInt(RDHeight * 0.5f * 2) + 1,
                201
            );
        }

        // The overlay is pushed to z 5, and the HUD camera is put at the canvas centre (176, 99),
        // 200 units back. topObjects copies that position so its children share the camera's
        // centre.
        hudCameraOverlay.transform.localPosition = hudCameraOverlay.transform.localPosition.WithZ(5f);
        hudCamera.transform.localPosition = new Vector3(RDWidth * 0.5f, RDHeight * 0.5f, -200f);
        topObjects.transform.localPosition = hudCamera.transform.localPosition;

        // On level select the overlay is moved by half its scale to x = -width/2, y = height/2,
        // replacing the z of 5 set above with 1.
        if (scnBase.instance is scnLevelSelect)
        {
            Vector3 size = this.hudCameraOverlay.GetComponent<tk2dSprite>().scale;
            this.hudCameraOverlay.transform.localPosition = new Vector3(size.x / -2f, size.y / 2f, 1.0f);
        }
    }

    /// <summary>
    /// Expects scene objects named FlashText0 to FlashText3, one per room. Each is hidden, emptied
    /// and centred in its room by adding RoomsXOffset * i to half the canvas width; for example,
    /// text 2 sits at 176 + 2 * RoomsXOffset.
    /// </summary>
    public void LoadGameEffects()
    {
        //=====FLASH TEXT SETUP=====//
        //create flash text
        flashText = new TextMesh[4];
        // One tween slot per room; FlashText completes the previous hide tween in that slot before
        // scheduling a new one.
        flashTextTween = new Tween[4];
        for (int i = 0; i < 4; i++)
        {
            flashText[i] = GameObject.Find("FlashText" + i).GetComponent<TextMesh>();
            flashText[i].gameObject.SetActive(false);
            float offsetX = RDRoom.RoomsXOffset * i;
            flashText[i].transform.LocalMoveX(RDWidth / 2 + offsetX);
            flashText[i].text = "";
        }
        flashTextUI = game.flashTextUI;

        // Glitch and noise are HUD animations at 60 fps built with room -1, which AddBgGeneric
        // maps to room 0. They start hidden, and the noise uses frames "Noise/52" to "Noise/55".
        fxGlitch = Vfx.AddBgSingle("Glitch", new int[] { 0, 1 }, 60, -1, true);
        fxGlitch.visible = false;
        fxGlitch.gameObject.layer = GC.GameHUDLayer;
        fxNoise = Vfx.AddBgSingle("Noise", new int[] { 52, 53, 54, 55 }, 60, -1, true);
        fxNoise.visible = false;
        fxNoise.gameObject.layer = GC.GameHUDLayer;
    }

    public void TurnOnPixelPerfect()
    {
        Vector2Int resolution = new Vector2Int(-1, -1);
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;
        // ACTUAL RESOLUTIONS
        if (screenWidth == 1136 && screenHeight == 640)
        {
            new Vector2Int(379, 213);
            return;
        }
        if (screenWidth == 1024 && screenHeight == 768)
        {
            new Vector2Int(341, 256);
            return;
        }
        if (screenWidth == 1334 && screenHeight == 750)
        {
            new Vector2Int(334, 188);
            return;
        }
        if (screenWidth == 1920 && screenHeight == 1080)
        {
            new Vector2Int(384, 216);
            return;
        }
        if (screenWidth == 1280 && screenHeight == 800)
        {
            new Vector2Int(320, 200);
            return;
        }
        if (screenWidth == 1280 && screenHeight == 720)
        {
            new Vector2Int(320, 180);
            return;
        }
        //set default fixed resolution
        new Vector2Int(352, 198);
    }

    /// <summary>
    /// Drops whatever SetSpriteMode or the glow setters wrote by replacing the whole object rather
    /// than clearing its fields.
    /// </summary>
    public void ResetEffects()
    {
        globalShaderData = new RDShaderProperties();
    }

    private void OnGUI()
    {
        // Debug readout is drawn in a 200 x 200 box at the top-left of the screen.
        if (RDBase.debugSettings.Debug && debugText != "")
        {
            GUI.Label(new Rect(0, 0, 200, 200), "DebugVar | " + debugText);
        }
    }

    private string StateForBool(bool value)
    {
        return value ? "On" : "Off";
    }

    //=====SCREEN FUNCTIONS=====//
    public void FadeOut(float time, int roomIndex, float timeInCrotchets)
    {
        // Beat overload: schedules the immediate FadeOut for the given crotchet, and the other
        // scheduled overloads follow the same pattern.
        scrExecuteOnCertainBeat.Add(() => FadeOut(time, roomIndex), timeInCrotchets);
    }

    /// <summary>
    /// Starts from a fully transparent black overlay whatever its previous state, then hands the
    /// animation to the overlay's ReverseFlash.
    /// </summary>
    public void FadeOut(float time = 0.5f, int roomIndex = TopCameraIndex)
    {
        var overlay = GetRoomOverlay(roomIndex);

        // Killing the sprite's tweens first keeps an earlier fade from fighting the new one over
        // the colour.
        overlay.sprite.DOKill();
        overlay.SetColor(Color.black.WithAlpha(0));
        overlay.ReverseFlash(time);
    }

    public void FadeIn(float duration, int roomIndex, float timeInCrotchets)
    {
        scrExecuteOnCertainBeat.Add(() => FadeIn(duration, roomIndex), timeInCrotchets);
    }

    /// <summary>
    /// Mirror of FadeOut: starts from opaque black and hands over to the overlay's Flash.
    /// </summary>
    public void FadeIn(float duration = 0.5f, int roomIndex = TopCameraIndex)
    {
        var overlay = GetRoomOverlay(roomIndex);

        overlay.sprite.DOKill();
        overlay.SetColor(Color.black);
        overlay.Flash(duration);
    }

    /// <summary>
    /// Sets the black overlay to a fixed alpha immediately, cancelling any running fade.
    /// </summary>
    public void SetOverlayToAlpha(float alpha, int roomIndex = TopCameraIndex)
    {
        var overlay = GetRoomOverlay(roomIndex);

        overlay.sprite.DOKill();
        overlay.SetColor(Color.black.WithAlpha(alpha));
    }

    /// <summary>
    /// Each repeat i goes black at start + P*i + P*lightPercent/100 and clears at start + P*(i+1),
    /// so the screen stays lit for lightPercent of each period. For example, start 8, period 1, 10%
    /// and two repeats give black at 8.1, clear at 9, black at 9.1 and clear at 10.
    /// </summary>
    public void Strobe(int roomIndex, float startTimeInCrotchets, float PeriodInCrotchets, int repeats, float lightPercent = 10f)
    {
        for (int i = 0; i < repeats; i++)
        {
            BlackoutSingleStrobe(roomIndex, startTimeInCrotchets + PeriodInCrotchets * i + PeriodInCrotchets * 0.01f * lightPercent, startTimeInCrotchets + PeriodInCrotchets * i + PeriodInCrotchets);
        }
    }

    /// <summary>
    /// The overlay is fetched and activated now, and both callbacks capture it, so each strobe only
    /// sets colours at its beats.
    /// </summary>
    public void BlackoutSingleStrobe(int roomIndex, float startTimeInCrotchets, float endTimeInCrotchets)
    {
        var overlay = GetRoomOverlay(roomIndex);

        scrExecuteOnCertainBeat.Add(() => overlay.SetColor(Color.black), startTimeInCrotchets);
        scrExecuteOnCertainBeat.Add(() => overlay.SetColor(Color.black.WithAlpha(0)), endTimeInCrotchets);
    }

    public void Flash(int roomIndex, float timeInCrotchets)
    {
        scrExecuteOnCertainBeat.Add(() => Flash(roomIndex), timeInCrotchets);
    }

    /// <summary>
    /// White with the requested alpha is scaled by flashIntensity, then every channel including
    /// alpha is multiplied by 0.95. The resulting alpha is passed to Flash as its starting value,
    /// so a full flash never goes fully opaque.
    /// </summary>
    public void Flash(int roomIndex = TopCameraIndex, float time = 0.5f, float alpha = 1f)
    {
        var overlay = GetRoomOverlay(roomIndex);

        Color tempColor = Color.white.WithAlpha(alpha).WithBrightness(flashIntensity, true) * 0.95f;
        overlay.SetColor(tempColor);
        overlay.Flash(time, tempColor.a);
    }

    public void ReverseFlash(float time = 0.5f, int roomIndex = TopCameraIndex)
    {
        var overlay = GetRoomOverlay(roomIndex);

        Color tempColor = Color.white.WithBrightness(flashIntensity, true) * 0.95f;
        overlay.SetColor(tempColor);
        overlay.ReverseFlash(time, tempColor.a);
    }

    /// <summary>
    /// Same flash colour as ReverseFlash, applied to the room's background overlay instead of the
    /// foreground overlay.
    /// </summary>
    public void ReverseFlashBg(float time = 1.0f, int roomIndex = TopCameraIndex)
    {
        var overlay = GetRoomBackgroundOverlay(roomIndex);

        Color tempColor = Color.white.WithBrightness(flashIntensity, true) * 0.95f;
        overlay.SetColor(tempColor);
        overlay.ReverseFlash(1.0f, tempColor.a);
    }

    /// <summary>
    /// Black and green screens set the overlay colour instantly with no tween; the off variants
    /// both return it to transparent black.
    /// </summary>
    public void BlackScreenOn(int roomIndex = TopCameraIndex)
    {
        GetRoomOverlay(roomIndex).SetColor(Color.black);
    }

    public void BlackScreenOff(int roomIndex = TopCameraIndex)
    {
        GetRoomOverlay(roomIndex).SetColor(Color.black.WithAlpha(0));
    }

    /// <summary>
    /// Uses the current matrix tint, which InitializeMatrixMode sets to a translucent green and
    /// SpotlightInstantOff can change to translucent black.
    /// </summary>
    public void GreenScreenOn(int roomIndex = TopCameraIndex)
    {
        GetRoomOverlay(roomIndex).SetColor(matrixModeColor);
    }

    public void GreenScreenOff(int roomIndex = TopCameraIndex)
    {
        GetRoomOverlay(roomIndex).SetColor(Color.black.WithAlpha(0));
    }

    /// <summary>
    /// -1 gives the HUD overlay and any other value gives that room's overlay. The quad is
    /// activated before it is returned so the caller's colour change shows, and a missing room
    /// overlay yields null.
    /// </summary>
    public scrQuad GetRoomOverlay(int roomIndex)
    {
        var quad = roomIndex == TopCameraIndex ? hudCameraOverlay : rooms[roomIndex].overlay;
        quad?.gameObject.SetActive(true);
        return quad;
    }

    /// <summary>
    /// Tweens the background overlay's alpha to the target (0.7 by default); LightenBackgrounds
    /// tweens it back to 0.
    /// </summary>
    public void DarkenBackgrounds(int roomIndex = 0, float time = 0.5f, float alpha = 0.7f)
    {
        var overlay = GetRoomBackgroundOverlay(roomIndex);

        overlay.sprite.DOKill();
        overlay.sprite.DOFade(alpha, time);
    }

    public void FlashBg(int roomIndex = 0, float time = 0.5f, float alpha = 1f)
    {
        var overlay = GetRoomBackgroundOverlay(roomIndex);

        Color tempColor = Color.white.WithAlpha(alpha).WithBrightness(flashIntensity, true) * 0.95f;
        overlay.SetColor(tempColor);
        overlay.Flash(0.5f, tempColor.a);
    }

    public void LightenBackgrounds(int roomIndex = 0, float time = 0.5f)
    {
        var overlay = GetRoomBackgroundOverlay(roomIndex);

        overlay.sprite.DOKill();
        overlay.sprite.DOFade(0f, time);
    }

    /// <summary>
    /// Indexes rooms directly with no TopCameraIndex case, so roomIndex must be a real room.
    /// </summary>
    public scrQuad GetRoomBackgroundOverlay(int roomIndex)
    {
        return rooms[roomIndex].backgroundOverlay;
    }

    /// <summary>
    /// Shakes room 0's camera, sets its background to a half-alpha flash colour (dimmed by
    /// BgColor), flashes its overlay for 0.3 s, then restores the old background colour.
    /// </summary>
    public void ShoutEffect()
    {
        if (!game)
        {
            return;
        }

        if (rooms != null && rooms.Length > 0)
        {
            RDUtils.Shake(rooms[0].camera, 10, 5);

            Color oldBackgroundColor = rooms[0].camera.backgroundColor;
            Color tempColor = Color.white.WithAlpha(0.5f).WithBrightness(flashIntensity, true) * 0.95f;
            BgColor(tempColor);
            var overlay = GetRoomOverlay(0);
            Flash(roomIndex: 0, time: 0.3f, alpha: tempColor.a);

            // The colour captured before the change is put back 0.1 s later.
            DOVirtual.DelayedCall(0.1f, () => rooms[0].camera.backgroundColor = oldBackgroundColor);
        }
        else
        {
            //Can't be logged in the editor
            RDBaseDllDummy.printesw("there's no rooms!!");
        }
    }

    /// <summary>
    /// -1 maps to the HUD RDCamera and anything else to that room's camera; the shake, filter and
    /// bloom methods all resolve their target through here.
    /// </summary>
    public RDCamera GetCamera(int room)
    {
        if (room == TopCameraIndex)
        {
            return hudRDCamera;
        }

        return rooms[room].rdCamera;
    }

    public void ShakeCam(int jitterCount, int jitterAmount, int room = 0)
    {
        // Shakes are skipped while the conductor is scrubbing.
        if (conductor.isScrubbing)
        {
            return;
        }

        RDUtils.Shake(GetCamera(room), jitterCount, jitterAmount);
    }

    public void ShakeCamSmooth(float duration, float strength, int room = 0)
    {
        var cam = GetCamera(room);

        // The old smooth shake is cleared before the new DOShakePosition tween is stored, so
        // shakes do not stack; ShakeCamRotate does the same for rotation.
        cam.ClearSmoothShake();
        cam.smoothShake = cam.transform.DOShakePosition(duration, strength);
    }

    public void StopShakeCam(int room = 0)
    {
        RDUtils.StopShake(GetCamera(room));
    }

    public void ShakeCamRotate(float duration, float strength, int room = 0)
    {
        var cam = GetCamera(room);

        cam.ClearRotateShake();
        cam.rotateShake = cam.transform.DOShakeRotation(duration, strength);
    }

    //=====SIMPLE BACKGROUNDS=====//
    public void RemoveBackground(Background background, float _scrollx = 0, float _scrolly = 0)
    {
        // Object.Destroy on a component removes only the Background component, and it is dropped
        // from the list first.
        backgrounds.Remove(background);
        Destroy(background);
    }

    /// <summary>
    /// Single static sprite with tiling turned off.
    /// </summary>
    public Background AddBgSingle(string name, int room = 0, bool isForegound = false)
    {
        return AddBgGeneric(new string[] { name }, scrollX: 0.0f, scrollY: 0.0f, isForeground: isForegound, room: room).SetTileType(TileType.None);
    }

    /// <summary>
    /// Frame names are built as root + "/" + id; for example, "Noise" with {52, 53} gives
    /// "Noise/52" and "Noise/53".
    /// </summary>
    public Background AddBgSingle(string rootString, int[] frameIds, float fps = 0.0f, int room = 0, bool isForeground = false)
    {
        List<string> bgStrings = new List<string>();
        foreach (int num in frameIds)
        {
            bgStrings.Add(rootString + "/" + num);
        }
        return AddBgGeneric(bgStrings.ToArray(), _fps: fps, scrollX: 0.0f, scrollY: 0.0f, isForeground: isForeground, room: room).SetTileType(TileType.None);
    }

    public Background AddBg(string rootstring, int[] frameNums, float _fps, float _scrollx = 0.0f, float _scrolly = 0.0f, bool isForeground = false, int room = 0)
    {
        List<string> list = new List<string>();
        foreach (int num in frameNums)
        {
            list.Add(rootstring + "/" + num);
        }
        return AddBg(list.ToArray(), _fps, _scrollx, _scrolly, isForeground, room);
    }

    /// <summary>
    /// A single-sprite AddBg always gets an fps of 4, unlike AddBgSingle, which uses 0.
    /// </summary>
    public Background AddBg(string _bgstring, float _scrollx = 0.0f, float _scrolly = 0.0f, bool isForeground = false, int room = 0)
    {
        string[] _bgstring2 = new string[] { _bgstring };
        return AddBgGeneric(_bgstring2, _fps: 4.0f, scrollX: _scrollx, scrollY: _scrolly, isForeground: isForeground, room: room);
    }

    public Background AddBg(string[] _bgstring, float _fps = 0.0f, float _scrollx = 0.0f, float _scrolly = 0.0f, bool isForeground = false, int room = 0)
    {
        return AddBgGeneric(_bgstring, _fps, _scrollx, _scrolly, isForeground, room);
    }

    /// <summary>
    /// Every background helper ends here. The data takes its sprite name from the first frame,
    /// follows the camera, and has its scroll speed set as velocity.
    /// </summary>
    private Background AddBgGeneric(string[] _bgstring, float _fps = 0.0f, float scrollX = 0.0f, float scrollY = 0.0f, bool isForeground = false, int room = 0)
    {
        BackgroundData data = default(BackgroundData);
        data.spriteCollectionData = scBackground;
        data.spriteName = _bgstring[0];
        data.isForeground = isForeground;
        data.followCamera = true;
        data.scale = Vector3.one;
        // TopCameraIndex is treated as room 0, so backgrounds always belong to a room.
        if (room == TopCameraIndex)
        {
            room = 0;
        }
        data.room = room;
        data.velocity = new Vector2(scrollX, scrollY);
        if (ScaleBackgroundsAndRows)
        {
            // Scale equals canvas height over native render height; a native height of 396 gives
            // 0.5.
            float num = RDHeight / RDUtils.RDFullNativeResolution(hudCamera).y;
            data.scale = new Vector3(num, num, 1);
        }

        Background background = RDUtils.Create<Background>("Background", true, room, "Background Container Camera");
        background.gameObject.layer = 9;
        background.gameObject.name = data.spriteName;
        // The pre-increment gives each new background the next order, so it layers above those
        // made before it.
        background.SetBackgroundOrder(++lastBackgroundOrder);
        background.SetData(data);
        backgrounds.Add(background);
        // The frames are set, then the fps, then playback starts; an fps of 0 is the static case.
        background.SetAnimation(_bgstring);
        background.fps = _fps;
        background.PlayAnimation();

        return background;
    }

    /// <summary>
    /// The obstruction is created at once and made visible at playbeat. It is hidden again at
    /// playbeat + length only when length is non-zero, so a length of 0 leaves it shown.
    /// </summary>
    public Background AddObstruction(string bgstring, float playbeat, float length = 0.0f, bool overwriteLast = true)
    {
        var obstruction = AddBgSingle(bgstring);
        scrExecuteOnCertainBeat.Add(delegate
        {
            // Unity's == treats destroyed objects as null, so an obstruction destroyed by a later
            // overwrite is skipped when its beat arrives.
            if (obstruction != null)
            {
                obstruction.visible = true;
            }
        }, playbeat);

        if (length != 0.0f)
        {
            scrExecuteOnCertainBeat.Add(delegate
            {
                if (obstruction != null)
                {
                    obstruction.visible = false;
                }
            }, playbeat + length);
        }

        if (overwriteLast)
        {
            if (currentObstruction != null)
            {
                // Only the Background component is destroyed, the same as in RemoveBackground.
                UnityEngine.Object.Destroy(currentObstruction);
            }

            currentObstruction = obstruction;
        }

        return obstruction;
    }

    //=====SIMPLE SHADERS=====//

    public void BgColor(Color color, int cameraIndex = 0)
    {
        // Every BgColor overload runs the colour through backgroundDimming, so with a 30% dimming
        // setting the colour is drawn at 0.7 brightness.
        GetCamera(cameraIndex).camera.backgroundColor = color.WithBrightness(backgroundDimming, false);
    }

    public void BgColor(uint color, int cameraIndex = 0)
    {
        // The uint is read as ARGB before dimming.
        GetCamera(cameraIndex).camera.backgroundColor = RDUtils.ARGBToColor(color).WithBrightness(backgroundDimming, false);
    }

    public void BgColor(Color color, Camera camera)
    {
        camera.backgroundColor = color.WithBrightness(backgroundDimming, false);
    }

    //=====SPOTLIGHT=====//
    public void SetSpotlightParent(Transform transform)
    {
        spotlight.transform.parent = transform;
    }

    /// <summary>
    /// texRatio uses integer division, so a 64 x 16 texture gives 4 and a 48 x 32 texture gives 1.
    /// The width is then native height * ratio * 8; a native height of 198 with ratio 4 gives 6336.
    /// </summary>
    private void InitializeSpotlight()
    {
        Camera cam = hudCamera;

        GameObject spotlight = Instantiate(spotlightPrefab);
        MeshRenderer mr = spotlight.GetComponent<MeshRenderer>();
        Texture tex = mr.material.mainTexture;
        int texRatio = tex.width / tex.height;

        float height = RDUtils.RDFullNativeResolution(cam).y;
        float defaultWidth = height * texRatio * 8;
        defaultSpotlightWidth = defaultWidth;
        spotlight.transform.localScale = new Vector3(defaultSpotlightWidth, height, 1);

        spotlight.transform.parent = topObjects;
        spotlight.transform.localPosition = new Vector3(0, 0.0f, 1);
        spotlight.name = "Spotlight";
        spotlight.SetActive(false);

        // Sorting order 100 draws the spotlight above lower-ordered renderers in its layer.
        mr.sortingOrder = 100;

        this.spotlight = spotlight;
    }

    /// <summary>
    /// Builds two canvas-sized quads on the Foreground sorting layer and HUD layer. Pass 0 becomes
    /// the top bar and pass 1 the bottom bar, and both start hidden.
    /// </summary>
    private void InitializeLetterbox()
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Instantiate(letterboxPrefab);
            MakeQuadFullscreen(go, 0);

            go.GetComponent<MeshRenderer>().sortingLayerName = RDSortingLayer.Foreground.ToString();

            go.transform.parent = topObjects;
            go.layer = GC.GameHUDLayer;

            if (i == 0)
            {
                letterboxTop = go;
                letterboxTop.name = "Letterbox Top";
            }
            else
            {
                letterboxBottom = go;
                letterboxBottom.name = "Letterbox Bottom";
            }

            go.SetActive(false);
        }
    }

    private void InitializeMatrixMode()
    {
        GameObject go = Instantiate(matrixModePrefab);

        go.transform.parent = topObjects;
        go.name = "Matrix Mode";
        go.GetComponent<MeshRenderer>().sortingLayerName = RDSortingLayer.Foreground.ToString();
        go.SetActive(false);

        // Width is canvas height times the screen aspect, so the quad spans the screen: 1920 x
        // 1080 gives 352, and 2560 x 1080 gives about 469.3.
        go.transform.localScale = new Vector3(RDHeight * Screen.width * 1f / Screen.height, RDHeight, 1);
        go.transform.localPosition = new Vector3(0, 0, 1);

        matrixModeQuad = go;
        // Assigned through the setter so the material tint is set along with the field.
        matrixModeColor = new Color(0.1f, 0.75f, 0.16f, 0.3f);
    }

    /// <summary>
    /// Scales the vignette sprite so its bounds cover 1.2 times the canvas. For example, sprite
    /// bounds of 100 x 50 give a scale of about 4.22 x 4.75. The sprite is returned hidden and not
    /// stored here.
    /// </summary>
    public tk2dSprite InitializeVignette(Camera camera)
    {
        GameObject go = Instantiate(shadowModePrefab);

        go.transform.parent = topObjects;
        go.name = "Vignette";
        go.GetComponent<MeshRenderer>().sortingLayerName = RDSortingLayer.Foreground.ToString();
        go.SetActive(false);

        tk2dSprite spr = go.GetComponent<tk2dSprite>();
        Bounds bounds = spr.CurrentSprite.GetBounds();
        Vector2 pixelSize = new Vector2(bounds.extents.x * 2, bounds.extents.y * 2);

        float zoom = 1.2f;
        spr.scale = new Vector3(RDWidth * zoom / pixelSize.x, RDHeight * zoom / pixelSize.y);
        go.transform.localPosition = new Vector3(0, 0, 1.5f);

        return spr;
    }

    private void MakeQuadFullscreen(GameObject quad, float zPosition)
    {
        // Scaling the quad to RDWidth x RDHeight makes it cover the canvas.
        quad.transform.localScale = new Vector3(RDWidth, RDHeight, 1);
        quad.transform.localPosition = new Vector3(0, 0, zPosition);
    }

    public void ShowLetterbox(bool show, float percentCovered = 0.2f)
    {
        // Returns early when both bars already match the request. If only one bar is active,
        // neither check matches and the animation runs again.
        if (!show && !letterboxTop.activeSelf && !letterboxBottom.activeSelf)
        {
            return;
        }

        if (show && letterboxTop.activeSelf && letterboxBottom.activeSelf)
        {
            return;
        }

        Camera camera = hudCamera;

        // With a native height H and cover fraction p, each bar moves p*H/2. For H = 198 and p =
        // 0.2 the bars slide 19.8: the top from 198 to 178.2 and the bottom from -198 to -178.2,
        // since centerY is -99.
        float height = percentCovered * RDUtils.RDFullNativeResolution(camera).y * 0.5f;
        float centerY = -RDHeight / 2;
        float hiddenTopY = RDUtils.RDFullNativeResolution(camera).y * 1.5f + centerY;
        float hiddenBottomY = RDUtils.RDFullNativeResolution(camera).y * -0.5f + centerY;
        float shownTopY = hiddenTopY - height;
        float shownBottomY = hiddenBottomY + height;

        float startTopY = show ? hiddenTopY : shownTopY;
        float endTopY = show ? shownTopY : hiddenTopY;
        float startBottomY = show ? hiddenBottomY : shownBottomY;
        float endBottomY = show ? shownBottomY : hiddenBottomY;

        letterboxTop.transform.localPosition = new Vector3(0, startTopY, 10);
        letterboxBottom.transform.localPosition = new Vector3(0, startBottomY, 10);

        letterboxTop.SetActive(true);
        letterboxBottom.SetActive(true);

        letterboxTop.transform.DOLocalMoveY(endTopY, 1);
        // The bars are deactivated only when the one-second hide tween completes, so they stay
        // visible while sliding out.
        letterboxBottom.transform.DOLocalMoveY(endBottomY, 1).OnComplete(() =>
        {
            if (!show)
            {
                letterboxTop.SetActive(false);
                letterboxBottom.SetActive(false);
            }
        });
    }

    /// <summary>
    /// An x of -1 means the canvas centre (176). x and z are set in world space rather than local
    /// space.
    /// </summary>
    public void SpotlightFocusIn(float x = -1, bool animated = true, bool brightMode = false, bool playSound = false, float animDuration = 1, float alpha = 1f, AudioMixerGroup group = null)
    {
        if (x == -1)
        {
            x = RDWidth * 0.5f;
        }

        spotlight.SetActive(true);

        Vector3 pos = spotlight.transform.position;
        pos.x = x;
        pos.z = 10f;
        spotlight.transform.position = pos;
        // When animated, the spotlight starts at 40 times its width and shrinks back to the
        // default with OutQuart over animDuration. Otherwise it snaps to the default width.
        spotlight.transform.localScale = spotlight.transform.localScale.WithX(animated ? (SpotlightScaleXFactor * defaultSpotlightWidth) : defaultSpotlightWidth);

        if (animated)
        {
            spotlight.transform.DOKill();
            spotlight.transform.DOScaleX(defaultSpotlightWidth, animDuration).SetEase(Ease.OutQuart);
        }

        if (playSound)
        {
            scrConductor.PlayImmediately("sndSwitch", 1f, group);
            RDBaseDllDummy.printem("Satellite: Switch sound played by this function.");
        }

        if (brightMode)
        {
            SetSpotLightAlpha(1f);
            // Bright mode forces the shader alpha to 1 and puts (50 * alpha + 0.02) / 255 into
            // _LightColor's alpha, about 0.196 for alpha 1. The else branch uses the given alpha
            // with a zero light alpha.
            Color _lightColor = new Color(0.95686275f, 1f, 0.12156863f, (50f * alpha + 0.02f) / 255f);  //Pulsating offset
            spotlight.GetComponent<Renderer>().material.SetColor("_LightColor", _lightColor);
        }
        else
        {
            SetSpotLightAlpha(alpha);
            Color _lightColor = new Color(0.95686275f, 1f, 0.12156863f, 0); //No pulsating offset
            spotlight.GetComponent<Renderer>().material.SetColor("_LightColor", _lightColor);
        }
    }

    public void SetSpotLightAlpha(float alpha)
    {
        spotlight.GetComponent<MeshRenderer>().material.SetFloat("_Alpha", alpha);
    }

    public void SetSpotlightY(float y)
    {
        spotlight.transform.localPosition = spotlight.transform.localPosition.WithY(y);
    }

    /// <summary>
    /// Turns matrix mode off, then narrows the lit area by tweening the texture scale from 200 to 8
    /// over 0.35 s. Both pairs keep offset = (1 - scale) / 2, as -99.5 does for 200 and -3.5 does
    /// for 8, so the texture stays centred while the tween runs.
    /// </summary>
    public void SpotlightFocusFromCenter(float spotlightXPos = -1, float alpha = 1f, bool playSwitchSound = false, AudioMixerGroup group = null, float vol = 1f)
    {
        MeshRenderer mr = spotlight.GetComponent<MeshRenderer>();
        Material mat = mr.material;

        SetSpotLightAlpha(alpha);

        matrixMode = false;
        spotlight.SetActive(true);
        spotlight.transform.localScale = spotlight.transform.localScale.WithX(defaultSpotlightWidth);
        mat.mainTextureScale = new Vector2(200f, 1f);
        mat.mainTextureOffset = new Vector2(-99.5f, 0f);
        if (spotlightXPos != -1)
        {
            Vector3 pos = spotlight.transform.position;
            pos.x = spotlightXPos;
            pos.z = 10f;
            spotlight.transform.position = pos;
        }

        DOTween.To(() => mat.mainTextureScale, x => mat.mainTextureScale = x, new Vector2(8f, 1f), 0.35f).SetEase(Ease.OutCirc);
        DOTween.To(() => mat.mainTextureOffset, x => mat.mainTextureOffset = x, new Vector2(-3.5f, 0f), 0.35f).SetEase(Ease.OutCirc);

        if (playSwitchSound)
        {
            scrConductor.PlayImmediately("sndSwitch", vol, group, 1f, 0f, true);
        }
    }

    public void SpotlightOpenAllTheWay(float duration = 1, bool playSwitchSound = true, AudioMixerGroup group = null)
    {
        // The widen-and-hide runs only if the spotlight is showing, but the sweep sound plays
        // either way.
        if (spotlight.activeSelf)
        {
            spotlight.transform.localScale = spotlight.transform.localScale.WithX(defaultSpotlightWidth);
            spotlight.transform.DOScaleX(defaultSpotlightWidth * SpotlightScaleXFactor, duration).OnComplete(() =>
            {
                spotlight.SetActive(false);
            });
        }

        if (playSwitchSound)
        {
            scrConductor.PlayImmediately("sndSpotlightSweep", 1f, group);
        }
    }

    /// <summary>
    /// With darkenScene, the matrix quad turns on with a half-transparent black tint instead of the
    /// green. noSound returns before any sound, and otherwise playSwitchSound picks the off sound
    /// over the short transition.
    /// </summary>
    public void SpotlightInstantOff(bool darkenScene = true, bool playSwitchSound = false, bool noSound = false)
    {
        spotlight.SetActive(false);

        if (darkenScene)
        {
            matrixMode = true;
            matrixModeColor = new Color(0.0f, 0.000f, 0f, 0.5f);
        }

        if (noSound)
        {
            return;
        }

        string soundName = "sndTransitionShort";
        if (playSwitchSound)
        {
            soundName = "sndSpotlightOff";
        }
        scrConductor.PlayImmediately(soundName, 1f, RDUtils.GetMixerGroup("StoryLevelSelect"));
    }

    public void SpotlightInstantOn()
    {
        spotlight.SetActive(true);
        scrConductor.PlayImmediately("sndTransitionShort", 1f, RDUtils.GetMixerGroup("StoryLevelSelect"));
    }

    //=====VIGNETTE=====//
    public void SetVignette(bool enabled, int roomIndex = 0)
    {
        // Both vignette calls forward to the room, so roomIndex must be a real room index.
        rooms[roomIndex].SetVignette(enabled);
    }

    public void SetVignetteAlpha(float alpha, int roomIndex = 0)
    {
        rooms[roomIndex].SetVignetteAlpha(alpha);
    }

    //=====COLOR=====//

    public void CycleOverlayColor(int room = -1)
    {
        // Rerolls until the palette index differs from the last one; only the index is compared,
        // not the colour.
        int prevID = currentCycleColorID;

        while (currentCycleColorID == prevID)
        {
            currentCycleColorID = Mathf.FloorToInt(Random.value * ColorPalette.Length);
        }

        // The chosen palette entry is applied as a silhouette overlay colour.
        SetSpriteMode(SpriteMode.Silhouette, RDUtils.ARGBToColor(ColorPalette[currentCycleColorID]), room);
    }

    /// <summary>
    /// Picks a palette entry with no check against earlier picks.
    /// </summary>
    public Color GetRandomColor()
    {
        int colorID = Mathf.FloorToInt(Random.value * ColorPalette.Length);
        return RDUtils.ARGBToColor(ColorPalette[colorID]);
    }

    /// <summary>
    /// Glow sets a border colour with no outline, Outline sets a border colour with the outline
    /// flag at 1, Silhouette sets only the overlay colour, and any other mode clears both.
    /// </summary>
    public void SetSpriteMode(SpriteMode mode, Color color, int room = -1, float glowPower = 1.0f, bool resetOverrides = false)
    {
        Color overlayColor = Color.clear;
        Color borderColor = Color.clear;
        bool outline = false;
        if (mode == SpriteMode.Glow)
        {
            borderColor = color;
            outline = false;
        }
        else if (mode == SpriteMode.Outline)
        {
            borderColor = color;
            outline = true;
        }
        else if (mode == SpriteMode.Silhouette)
        {
            overlayColor = color;
        }
        else
        {
            overlayColor = Color.clear;
            borderColor = Color.clear;
        }

        RDShaderProperties shaderData = new RDShaderProperties();
        shaderData.overlayColor = overlayColor;
        shaderData.borderColor = borderColor;
        shaderData.outline = outline ? 1 : 0;
        shaderData.glowPower = glowPower;

        // For the HUD index the values go into the shared globalShaderData. For a room they are
        // pushed into the material of each row entity whose row is in that room.
        if (room == TopCameraIndex)
        {
            if (resetOverrides && game != null)
            {
                foreach (Row row in game.rows)
                {
                    RowEntity ent = row.ent;

                    if (ent != null)
                    {
                        // With resetOverrides, each row entity and its player box point their
                        // shader data source back at themselves before the global values change.
                        ent.shaderDataSource = ent;
                        ent.playerBox.shaderDataSource = ent.playerBox;
                    }
                }
            }

            // CopyFrom writes into the existing object rather than replacing it, unlike
            // ResetEffects.
            globalShaderData.CopyFrom(shaderData);
        }
        else
        {
            foreach (Row row in game.rows)
            {
                RowEntity ent = row.ent;

                if (ent && row.room == room)
                {
                    ent.SetMaterial(true, shaderData);
                }
            }
        }
    }

    /* Animates the rooms into view, if they aren't already visible.
     * Also animates partially existing rooms (billion bpm level) back to their original position by using customTransform.
     *
     * The order of aappearance is set with `newOrder`.
     * The list can contain indexes of nonexisting rooms.This is a course of action used to hide or partially hide them i.e. withouot deleting the existing rooms.
     * You can fo this by appending a 'd' after the index number.For example for `newOrder` "0, 2d" room with index 0 will be shown gradually, 
     * while the room 2 will be animated partially or gradually hidden.
     *
     * Optionally you can specify the ratios with the heights.The number length of this array needs to match the number of rooms/numbers in the newOrder string. Note that you cannot resize partially existing rooms with the specified heights.
     */
    public void ShowRooms(string newOrder, float timeInCrotchets, float[] heights = null)
    {
        // The beat overload does not pass an ease, so the scheduled call uses Ease.Unset.
        scrExecuteOnCertainBeat.Add(() => ShowRooms(newOrder, heights), timeInCrotchets);
    }

    public void ShowRooms(string newOrder, float[] heights = null, Ease ease = Ease.Unset)
    {
        // Entries are split on commas; int.Parse accepts the space left by "0, 2d". A 'd' anywhere
        // in an entry marks that room as hidden.
        var orderArray = newOrder.Split(',');
        var roomStates = new List<RoomState>();
        int partialIndex = 0;

        foreach (var str in orderArray)
        {
            var indexStr = str;
            var partial = str.Contains("d");

            if (partial)
            {
                indexStr = str.Replace("d", "");
            }
            else
            {
                // Despite its name, this counts the rooms that will appear; for "0, 1, 3d" it ends
                // at 2.
                partialIndex++;
            }

            int index = int.Parse(indexStr);
            var willAppear = !partial;
            roomStates.Add(new RoomState(index, willAppear));
        }

        var RoomQuads = new List<GameObject>();

        var renderQuads = game.renderTextureQuads;

        foreach (var state in roomStates)
        {
            // Render quads are indexed by room number, so every listed index must have a render
            // quad.
            RoomQuads.Add(renderQuads[state.index]);
        }

        //We need to calculate its heigt and set the positions of other quads.
        int i = 0;
        //Reset
        float partialColumn = 0;
        float nextAppearColumn = 0;

        foreach (var quad in RoomQuads)
        {
            var state = roomStates[i];
            var index = state.index;
            var willAppear = state.willAppear;
            var room = rooms[index];

            // A hidden room with a custom transform is skipped entirely, but i still advances so
            // roomStates and heights stay aligned with the list.
            if (!state.willAppear && room.customTransform)
            {
                i++;
                continue;
            }

            float quadHeight = room.renderQuadPivot.localScale.y;

            //If the render quad is not enabled, it needs to be placed. We need to do it here since we know the final size
            if (!room.quadRenderer.enabled)
            {
                // A disabled quad is first placed stacked below earlier entries at its current
                // height. partialColumn adds up those current heights, so after a 0.5-high entry
                // the next one is placed at y = 0.5 - height.
                var normRect = new Rect(0, 1f - partialColumn - quadHeight, 1f, quadHeight);
                room.SetNormalizedRectToQuad(normRect);
            }

            partialColumn += quadHeight;

            // Without heights, each appearing room gets 1 / appearCount and hidden rooms get 0.
            // With two appearing rooms, the first targets y 0.5 and height 0.5 (top half) and the
            // second targets y 0 (bottom half).
            float height = heights == null ? (willAppear ? 1f * (1f / partialIndex) : (0.0f)) : heights[i];

            var rect = new Rect(0, 1f - nextAppearColumn - height, 1f, height);
            if (willAppear)
            {
                nextAppearColumn += height;
            }

            // Every processed room is rotated back to 0 and its render quad moved to local zero,
            // with earlier tweens killed first.
            room.Rotate(0, roomsAnimationDuration, ease);
            room.renderQuad.transform.DOKill();
            room.renderQuad.transform.DOLocalMove(Vector3.zero, roomsAnimationDuration).SetEase(ease);

            room.renderQuadPivot.transform.DOKill();
            // Animates from the room's current normalized rect to the target, passing whether the
            // room is being hidden, and marks it as moved by a level event.
            room.AnimateQuad(room.NormalizedRect(), rect, roomsAnimationDuration, !willAppear, ease);
            room.roomMovedByLevelEvent = true;
            i++;
        }
    }

    public LyricsGame MakeLyrics(string filename, bool multilineMode, int roomIndex = TopCameraIndex, GameObject parent = null, float offset = 0f)
    {
        // With a parent, the small prefab with a 1 s fade is used; otherwise the full prefab with
        // a 3 s fade.
        var lyricsGame = RDUtils.Instantiate(parent ? lyricsSmallPrefab : lyricsPrefab, "Lyrics").GetComponent<LyricsGame>();
        lyricsGame.fadeTime = parent ? 1 : 3;
        lyricsGame.Setup(filename, multilineMode, offset);
        lyricsGame.baseColor = lyricsGame.textDisplay.color;
        lyricsGame.dontDestroyOnComplete = true;

        if (roomIndex != TopCameraIndex)
        {
            // A room target makes the lyrics follow that room's camera and registers them as the
            // room's lyrics.
            lyricsGame.SetupFollowCam(roomIndex);
            game.rooms[roomIndex].lyrics = lyricsGame;
        }

        if (parent)
        {
            var rt = lyricsGame.GetComponent<RectTransform>();
            rt.SetParent(parent.transform);
            // The Vector3 is narrowed to a Vector2, so only (0.5, 0) is applied.
            rt.anchoredPosition = new Vector3(0.5f, 0f, 1f);
        }

        return lyricsGame;
    }

    public LyricsGame MakeLyrics(string text, TextFont font, Vector2 position, int size, float angle, Color color, int roomIndex, int id, float fadeOutSeconds, bool suddenAppeareance, Color outlineColor, TextAnchor alignment, bool followCam, bool hasTag)
    {
        //Initialize
        if (RDString.samuraiMode)
        {
            // Samurai mode replaces each non-blank line with a fixed word and keeps blank lines
            // and line breaks, so "a\n\nb" becomes "Samurai.\n\nSamurai.".
            var linesArray = text.Split('\n');
            int linesCount = linesArray.Length;
            var finalText = "";

            for (int i = 0; i < linesCount; i++)
            {
                finalText += string.IsNullOrWhiteSpace(linesArray[i]) ? linesArray[i] : "Samurai.";
                if (i < linesCount - 1)
                {
                    finalText += "\n";
                }
            }
            printe($"text: {text}\nlinesCount: {linesCount}\nfinalText: {finalText}");

            text = finalText;
        }

        var lyricsGame = RDUtils.Instantiate(lyricsPrefab, "Lyrics").GetComponent<LyricsGame>();
        lyricsGame.LoadLinesAndTimes(text, null);
        // Manual advance means the lines move on only through AdvanceLyricsText.
        lyricsGame.manualAdvance = true;
        lyricsGame.baseColor = color;
        lyricsGame.fadeTime = fadeOutSeconds;

        lyricsGame.suddenDisappearance = suddenAppeareance;
        lyricsGame.dontDestroyOnComplete = hasTag;

        FontPack pack = RDString.GetAppropiateFontPackForString(text);
        // Flash wins when chosen explicitly, or on Auto when the level asks for flash floating
        // text. Vector applies when chosen explicitly, or on Auto when the pack does not use a
        // pixel font. Anything else falls to the pixel font.
        bool isSpecifiedToBeFlash = font == TextFont.Flash || (font == TextFont.Auto && game.currentLevel.useFlashFontForFloatingText);
        bool isSpecifiedToBeVector = font == TextFont.Vector || (font == TextFont.Auto && !pack.usePixelFont);

        lyricsGame.textDisplay.font = isSpecifiedToBeFlash ? pack.flashFont.font : isSpecifiedToBeVector ? pack.vectorFont.font : pack.pixelFont.font;
        if (isSpecifiedToBeVector)
        {
            lyricsGame.textDisplay.fontSize *= 4;
            lyricsGame.GetComponent<CanvasScaler>().dynamicPixelsPerUnit = 4;
        }

        if (followCam)
        {
            lyricsGame.SetupFollowCam(roomIndex);
        }
        else
        {
            // A text that does not follow the camera is placed in world space, with rooms 3000
            // units apart and -1 treated as room 0. For example, room 2 gives x 176.5 + 6000 =
            // 6176.5, y 99 and z -200.
            int r = roomIndex == TopCameraIndex ? 0 : roomIndex;
            lyricsGame.transform.SetParent(gm.parentContainer);
            lyricsGame.transform.position = new Vector3(RDWidth / 2.0f + 0.5f + 3000 * r, RDHeight / 2, -200);
        }

        //Set position
        RectTransform rectTransform = lyricsGame.textDisplay.GetComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMax = new Vector2(0.5f, 0.5f);

        // The pivot matches the alignment, so the given position marks that corner or edge of the
        // text. UpperLeft, for example, pivots at (0, 1), putting the text's top-left at the
        // position.
        rectTransform.pivot = alignment switch
        {
            TextAnchor.UpperLeft => new Vector2(0f, 1f),
            TextAnchor.UpperCenter => new Vector2(0.5f, 1f),
            TextAnchor.UpperRight => new Vector2(1f, 1f),
            TextAnchor.MiddleLeft => new Vector2(0f, 0.5f),
            TextAnchor.MiddleCenter => new Vector2(0.5f, 0.5f),
            TextAnchor.MiddleRight => new Vector2(1f, 0.5f),
            TextAnchor.LowerLeft => new Vector2(0f, 0f),
            TextAnchor.LowerCenter => new Vector2(0.5f, 0f),
            TextAnchor.LowerRight => new Vector2(1f, 0f),
            _ => new Vector2(0.5f, 0.5f)
        };

        lyricsGame.textDisplay.alignment = alignment;

        LevelBase currentLevel = game.currentLevel;
        // A per-level counter that wraps at 1000 sets z = 10 - count * 0.001. The first text lands
        // at 9.999 and the 999th at 9.001, so newer texts sit slightly closer; the 1000th wraps to
        // 0 and returns to 10.
        currentLevel.floatingTextsCreatedCount = (currentLevel.floatingTextsCreatedCount + 1) % 1000;
        float z = 10 - currentLevel.floatingTextsCreatedCount * 0.001f;
        rectTransform.anchoredPosition3D = new Vector3(position.x, position.y, z);

        // The text box is a square RDWidth on each side.
        rectTransform.sizeDelta = new Vector2(RDWidth, RDWidth);
        rectTransform.Rotate(new Vector3(0, 0, angle));

        //Set weird stuff
        lyricsGame.textDisplay.color = color;
        lyricsGame.textDisplay.fontSize = size;

        lyricsGame.outlineColor = outlineColor;

        // Outline distance is size / 8 for pixel fonts and size / 12 otherwise; size 24 gives 3 or
        // 2.
        float outlineDividend = pack.usePixelFont ? 8.0f : 12.0f;

        var outline = lyricsGame.textDisplay.GetComponent<FourSidedOutline>();
        outline.effectDistance = new Vector2(size / outlineDividend, size / outlineDividend);

        if (roomIndex == TopCameraIndex)
        {
            // Texts on the HUD index move to the HUD layer together with their text child.
            lyricsGame.gameObject.layer = GC.GameHUDLayer;
            lyricsGame.textDisplay.gameObject.layer = GC.GameHUDLayer;
        }

        // Dictionary.Add throws if the id is already present.
        allLyrics.Add(id, lyricsGame);

        return lyricsGame;
    }

    public void AdvanceLyricsText(int id)
    {
        //Advance text
        if (allLyrics.TryGetValue(id, out LyricsGame lyrics))
        {
            // Unknown ids are logged instead of throwing.
            lyrics.AdvanceText();
        }
        else
        {
            printe($"id {id} doesn't exist");
        }
    }

    public RDParticleSystem SpawnParticles(string spriteName, int room, string animationSheet = null, string animationName = null, float baseSpeed = 150.0f)
    {
        var go = Instantiate(particleSpawnerPrefab);
        var particleSystem = go.GetComponent<RDParticleSystem>();
        // The spawner prefab is instantiated and its RDParticleSystem configured; whatever Setup
        // returns is passed back.
        return particleSystem.Setup(spriteName, room, animationSheet, animationName, baseSpeed);
    }

    public void SetFlipScreenX(bool x, int roomIndex = TopCameraIndex)
    {
        // GetOrAddComponent adds the flip filter on first use; only the X flag changes here, and
        // SetFlipScreenY changes only the Y flag.
        var shader = GetCamera(roomIndex).GetOrAddComponent<CameraFilterPack_FlipScreen>();
        shader.flipX = x;
        shader.UpdateState();
    }

    public void SetFlipScreenY(bool y, int roomIndex = TopCameraIndex)
    {
        var shader = GetCamera(roomIndex).GetOrAddComponent<CameraFilterPack_FlipScreen>();
        shader.flipY = y;
        shader.UpdateState();
    }

    public void SetTileScreen(Vector2 tiles, int roomIndex = TopCameraIndex)
    {
        // Tiling and ZoomScreen share one RDImageEffectTile per camera, so tile counts and zoom
        // settings combine.
        var shader = GetCamera(roomIndex).GetOrAddComponent<RDImageEffectTile>();
        shader.tileX = tiles.x;
        shader.tileY = tiles.y;
        shader.UpdateState();
    }

    public void ZoomScreen(float zoom, float offsetX = 0.0f, float offsetY = 0.0f, int roomIndex = TopCameraIndex)
    {
        var shader = GetCamera(roomIndex).GetOrAddComponent<RDImageEffectTile>();
        shader.offsetX = offsetX;
        shader.offsetY = offsetY;
        shader.zoom = zoom;
        shader.UpdateState();
    }

    public void ZoomBackToNormal()
    {
        // Resets only the HUD camera's zoom and offsets; the tile counts stay as they were.
        ZoomScreen(1.0f);
    }

    public void SetHorizontalStripsVisible(bool visible)
    {
        // Forwards to every room.
        foreach (var room in rooms)
        {
            room.SetHorizontalStripsVisible(visible);
        }
    }

    public void AddScrollyText(float beat, string text, float y, float beatsToTravel, Color? color = null, int roomIndex = 0)
    {
        // Scrubbing is checked when the text is scheduled, not when its beat fires.
        if (conductor.isScrubbing)
        {
            return;
        }

        scrExecuteOnCertainBeat.Add(delegate
        {
            // A single text with a linear ease, a random offset of 20 and no random scale.
            RDScrollyText.Create().Setup(
                text: text,
                y: y,
                beatsToTravel: beatsToTravel,
                easeType: Ease.Linear,
                randomOffset: 20f,
                randomScale: 0f,
                randomColors: false,
                color: color,
                roomIndex: roomIndex).Run();
        }, beat);
    }

    public RDScrollyText CreateScrollyText(string text, float y, float beatsToTravel, Ease ease, float randomOffset, float randomScale, bool randomColors, Color? color = null, int roomIndex = 0)
    {
        return RDScrollyText.Create().Setup(
                text: text,
                y: y,
                beatsToTravel: beatsToTravel,
                easeType: ease,
                randomOffset,
                randomScale,
                randomColors: randomColors,
                color: color,
                roomIndex: roomIndex);
    }

    public void AddScrollyTextClusterOnBeat(float beat, string text, bool colorful, Color? color = null, int roomIndex = 0)
    {
        if (conductor.isScrubbing)
        {
            return;
        }

        scrExecuteOnCertainBeat.Add(delegate
        {
            // Twenty copies start at the vertical centre with a random offset of up to RDHeight,
            // each travelling for Random.value * 1.5 + 0.5 beats, which is between 0.5 and 2.
            int count = 20;
            for (int i = 0; i < count; i++)
            {
                var scrollyText = RDScrollyText.Create().Setup(
                            text: text,
                            y: RDHeight / 2,
                            beatsToTravel: Random.value * 1.5f + 0.5f,
                            easeType: Ease.Linear,
                            randomOffset: RDHeight,
                            randomScale: 2f,
                            randomColors: colorful,
                            color: color,
                            roomIndex: roomIndex);

                scrollyText.Run();
            }
        }, beat);
    }

    public Background[] AddMatrixBackgrounds(int room = 0, float speed = 1, float alpha = 1)
    {
        // Three scrolling layers at speeds 1, 2 and 3 times the given speed with scales 0.75, 1.5
        // and 2.25. Orders 5 to 7 override the automatic ones, putting the faster layers on top.
        Background bg1 = Vfx.AddBg("Matrix/0", _scrollx: 0 * speed, _scrolly: 1 * speed, room: room).SetBackgroundOrder(5).SetScale(0.75f).SetAlpha(alpha);
        Background bg2 = Vfx.AddBg("Matrix/1", _scrollx: 0 * speed, _scrolly: 2 * speed, room: room).SetBackgroundOrder(6).SetScale(1.50f).SetAlpha(alpha);
        Background bg3 = Vfx.AddBg("Matrix/2", _scrollx: 0 * speed, _scrolly: 3 * speed, room: room).SetBackgroundOrder(7).SetScale(2.25f).SetAlpha(alpha);

        return new Background[] { bg1, bg2, bg3 };
    }

    public void MatchCanvasToCamera(Canvas canvas, Camera camera)
    {
        RectTransform trans = canvas.GetComponent<RectTransform>();

        // The canvas is centred on half the native resolution and sized to it, then the camera is
        // moved to half the canvas height.
        Vector2 resolution = RDUtils.RDFullNativeResolution(camera);
        trans.anchoredPosition = new Vector2(resolution.x / 2, resolution.y / 2);
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, resolution.x);
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, resolution.y);

        camera.transform.LocalMoveY(Vfx.RDHeight * 0.5f);
    }

    public static Vector2Int fullResolutionRenderTextureSize
    {
        get
        {
            // Screens no wider than 16:9 keep their width and get height = width / aspect; wider
            // ones keep their height. For example, 1920 x 1200 gives 1920 x 1080, and 2560 x 1080
            // gives 1920 x 1080.
            if (!(Screen.width / (float)Screen.height > DefaultAspectRatio))
            {
                return new Vector2Int(Screen.width, Mathf.RoundToInt(Screen.width / DefaultAspectRatio));
            }

            return new Vector2Int(Mathf.RoundToInt(Screen.height * DefaultAspectRatio), Screen.height);
        }
    }

    public RenderTexture CreateRenderTexture(int scale = 0, string name = "Debug", int depth = 16)
    {
        // Scale 0 uses the screen-fitted size; any other scale multiplies the canvas, so 3 gives
        // 1056 x 594.
        Vector2Int size = scale == 0 ? fullResolutionRenderTextureSize : new Vector2Int(Vfx.RDWidthInt * scale, Vfx.RDHeightInt * scale);
        return CreateRenderTexture(size, name, depth);
    }

    /// <summary>
    /// Creates a new RenderTexture with the given size.
    /// 
    /// </summary>
    /// <returns>A new <see cref="RenderTexture"/>.</returns>
    public RenderTexture CreateRenderTexture(Vector2Int size, string name = "Debug", int depth = 16)
    {
        // The console-window flag selects RGBA byte order over BGRA, and point filtering keeps the
        // pixels sharp when the texture is scaled.
        var renderTextureFormat = PauseMenuContentData.usesConsoleWindowMovement ? UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm : UnityEngine.Experimental.Rendering.GraphicsFormat.B8G8R8A8_UNorm;

        RenderTexture renderTexture = new RenderTexture(size.x, size.y, depth, renderTextureFormat);
        renderTexture.filterMode = FilterMode.Point;
        renderTexture.name = name;

        return renderTexture;
    }

    public void ShowMaskedText(string text, int size = 28, float duration = 1000f, bool RDoc = false)
    {
        if (game == null)
        {
            return;
        }

        // Kill(true) completes the previous hide tween, so its callback hides the mask before the
        // new text is decided.
        if (maskedTextTween != null)
        {
            maskedTextTween.Kill(true);
        }


        // An empty string just hides the mask; "[blank]" shows the mask with no text in it.
        if (text == "")
        {
            game.maskFlash.SetActive(false);
        }
        else
        {
            game.maskFlash.SetActive(true);

            if (text == "[blank]")
            {
                text = "";
            }

            game.textMask.text = text;
            game.textMask.fontSize = size;

            // The mask hides after duration seconds (1000 by default) in scaled time, since the
            // last argument is false.
            maskedTextTween = DOVirtual.DelayedCall(duration, () =>
            {
                game.maskFlash.SetActive(false);
            }, false);
        }

        // The RDoc flag switches between teal text with 0.77 line spacing and white text with
        // normal spacing; it is applied even when the mask was hidden.
        if (RDoc)
        {
            game.textMask.lineSpacing = 0.77f;
            game.textMask.color = RDUtils.ARGBToColor(RDPresetColors.Teal);
        }
        else
        {
            game.textMask.lineSpacing = 1f;
            game.textMask.color = Color.white;
        }

    }

    public void HideMaskedText()
    {
        // Completing the tween runs its hide callback before the explicit hide below.
        if (maskedTextTween != null)
        {
            maskedTextTween.Kill(true);
        }

        //Hide the screen
        game.maskFlash.SetActive(false);
    }

    //=====TEXTS=====//
    private Tween maskedTextTween;
    private Tween[] flashTextTween;

    /// <summary>
    /// Does nothing when the level turns flash text off. The text mesh and tween slot come from the
    /// room of the given row, so LoadGameEffects must have filled both arrays.
    /// </summary>
    public void FlashText(string text, float durationInCrotchets = 1, float size = 1.0f, bool flash = true, int row = 0)
    {
        if (!game.currentLevel.flashTextEnabled)
        {
            return;
        }

        int room = game.rows[row].room;

        TextMesh tm = flashText[room];
        tm.gameObject.SetActive(true);

        var overlay = GetRoomOverlay(room);

        Tween flashTextTween = this.flashTextTween[room];
        // Completing the previous tween runs its callback, which disables the renderer; it is
        // re-enabled further down.
        flashTextTween?.Kill(true);
        if (flash)
        {
            //Adding color with alpha and chaning it with Flash() causes single frame of white screen
            overlay.SetColor(Color.white.WithAlpha(0.5f));
            overlay.Flash(0.25f, 0.5f);
        }

        tm.text = text;
        tm.font = RDString.currentFontPack.flashFont.font;
        MeshRenderer mr = tm.GetComponent<MeshRenderer>();
        mr.enabled = true;
        mr.material = tm.font.material;

        // Hides after durationInCrotchets * crotchet seconds, ignoring the time scale; two
        // crotchets at 0.5 s hide after 1 s. Only the renderer is toggled, so the object stays
        // active.
        this.flashTextTween[room] = DOVirtual.DelayedCall(durationInCrotchets * conductor.crotchet, () =>
        {
            mr.enabled = false;
        }, true);
    }

    private scrExecuteOnCertainBeat flashTextUIStartExecute;
    private scrExecuteOnCertainBeat flashTextUIEndExecute;
    /// <summary>
    /// Removes both pending UI text callbacks, then hides the UI text immediately.
    /// </summary>
    public void KillFlashTextUIAnimations()
    {
        if (flashTextUIStartExecute != null)
        {
            flashTextUIStartExecute.Remove();
        }

        if (flashTextUIEndExecute != null)
        {
            flashTextUIEndExecute.Remove();
        }

        flashTextUI.gameObject.SetActive(false);
    }

    public void FlashTextUI(string text, float startBeat, float endBeat, int size = 40, bool flash = true)
    {
        if (conductor.isScrubbing)
        {
            return;
        }

        // The start callback fills in and shows the text, then replaces any pending end callback.
        // An endBeat of 0 schedules none, so the text stays until removed.
        flashTextUIStartExecute = scrExecuteOnCertainBeat.Add(delegate
        {
            flashTextUI.gameObject.SetActive(true);
            flashTextUI.text = text;
            flashTextUI.font = RDString.currentFontPack.flashFont.font;
            flashTextUI.fontSize = size;

            if (flashTextUIEndExecute != null)
            {
                flashTextUIEndExecute.Remove();
            }

            if (endBeat != 0)
            {
                flashTextUIEndExecute = scrExecuteOnCertainBeat.Add(delegate
                {
                    flashTextUI.text = "";
                    flashTextUI.gameObject.SetActive(false);
                }, endBeat);
            }

            var overlay = GetRoomOverlay(TopCameraIndex);

            if (flash)
            {
                overlay.Flash(0.25f, 0.5f);
            }
        }, startBeat);
    }

    /// <summary>
    /// Changes only the text and size and cancels a pending end; it neither activates the object
    /// nor sets the font.
    /// </summary>
    public void FlashTextUIInstant(string text, int size = 40, bool flash = true)
    {
        flashTextUI.text = text;

        flashTextUI.fontSize = size;

        if (flashTextUIEndExecute != null)
        {
            flashTextUIEndExecute.Remove();
        }

        var overlay = GetRoomOverlay(TopCameraIndex);

        if (flash)
        {
            overlay.Flash(0.25f, 0.5f);
        }
    }

    //=======SHADERS=====//

    public void SetBloomParams(float threshold, float intensity, float kernelSize, uint tint, VideoBloom.BlendingMode bmode, int room = TopCameraIndex)
    {
        // Uses GetComponent, so the camera must already have a VideoBloom. The tint is read as
        // RGBA, unlike the ARGB used by BgColor.
        var shader = GetCamera(room).GetComponent<VideoBloom>();
        shader.enabled = true;

        shader.Threshold = threshold;
        shader.MasterAmount = intensity;
        shader.KernelSize = kernelSize;
        shader.Tint = RDUtils.RGBAToColor(tint);

        shader.BlendMode = bmode;
    }

    public ParticleSystem ShowParticlePreset(string presetName, float seconds = -1.0f, int room = 0)
    {
        // The preset is loaded by name from Resources and moved right by 3000 units per room,
        // matching the room spacing of floating text.
        GameObject particlePrefab = Resources.Load<GameObject>("Presets/ParticleSystem Presets/" + presetName);
        var particle = Instantiate<GameObject>(particlePrefab, gm.parentContainer);
        particle.transform.LocalMoveX(3000 * room + particle.transform.localPosition.x);

        // A seconds value of -1 keeps the effect; any other value destroys it after that many
        // seconds in unscaled time.
        if (seconds != -1)
        {
            DOVirtual.DelayedCall(seconds, () => DestroyImmediate(particle), true);
        }

        return particle.GetComponent<ParticleSystem>();
    }

    public void PlayBassDropEffect(int cameraIndex = TopCameraIndex)
    {
        if (conductor.isScrubbing)
        {
            return;
        }

        string animatorState = "Bass Drop Distortion"; //Chromatic Aberration and Radial Blur

        // The gentle state is used only in world 0 when the level asks for it.
        if (currentWorld == 0 && game.currentLevel.gentleBassDrop)
        {
            animatorState = "Bass Drop Distortion Gentle"; //Radial blur only
        }

        var anim = GetCamera(cameraIndex).GetComponent<Animator>();
        anim.enabled = true;
        if (anim != null)
        {
            anim.Play(animatorState, 0, 0);
        }
    }

    //This uses the DoTween punch offset which behaves nicely even on very repeating patterns, which the original version could not.
    //We keep current splash version when playing old trailblazer and official levels for compatibility.

    private Sequence[] bassDropSequences = new Sequence[5];

    /// <summary>
    /// Levels flagged for the old bass drop go through the animator. Otherwise the animator is
    /// disabled so it stops driving the filters, and the two filters are punched directly.
    /// </summary>
    public void BassDropNew(int cameraIndex = TopCameraIndex, float intensity = 1.0f, float offsetDur = 0.35f, float blurDur = 0.5f, int vibrato = 14)
    {
        if (conductor.isScrubbing)
        {
            return;
        }

        if (game.currentLevel.oldBassDrop)
        {
            PlayBassDropEffect(cameraIndex);
            return;
        }

        var anim = GetCamera(cameraIndex).GetComponent<Animator>();
        anim.enabled = false;

        var ca = GetCamera(cameraIndex).GetComponent<CameraFilterPack_Color_Chromatic_Aberration>();
        var blur = GetCamera(cameraIndex).GetComponent<CameraFilterPack_Blur_Radial_Fast>();

        if (ca != null && blur != null)
        {
            ca.enabled = true;
            blur.enabled = true;

            // Both filters are reset to their resting values before the punch runs.
            ca.Offset = 0.0016f; //Set as same value as in unity's editor
            blur.Intensity = 0.0f;

            // Rooms use sequence slots 0 to 3 and the HUD index uses slot 4.
            var seq = bassDropSequences[cameraIndex == TopCameraIndex ? 4 : cameraIndex];

            if (seq != null)
            {
                // An existing sequence is completed and played again.
                seq.Complete();
                seq.Play();
            }
            else
            {
                // Two punches run in parallel from time 0, with peaks of 0.02 * intensity on
                // aberration offset and 0.08 * intensity on blur, each written through its setter
                // lambda.
                seq = DOTween.Sequence()
                    .Insert(0, DOTween.Punch(() => Vector3.zero, (Vector3 v) => ca.Offset = v.x, Vector3.right * 0.02f * intensity, offsetDur, vibrato: vibrato))
                    .Insert(0, DOTween.Punch(() => Vector3.zero, (Vector3 v) => blur.Intensity = v.x, Vector3.right * 0.08f * intensity, blurDur, vibrato: vibrato))
                    ;
            }
        }
    }

    // Utility
    public void CenterThis(Transform t)
    {
        // Moves the transform to the canvas centre and keeps its z.
        t.position = new Vector3(RDWidth * 0.5f, RDHeight * 0.5f, t.position.z);
    }

    public RDTiledBackground GetForegroundTextureLayer(int index = TopCameraIndex)
    {
        // For the HUD index, a copy of the scene's custom background is made on first use (layer
        // 11, canvas centre, z 10) and cached. For rooms, the room's Foreground layer is returned.
        if (index == TopCameraIndex)
        {
            if (customForeground == null)
            {
                var go = Instantiate(scnGame.instance.customBackground);
                go.transform.SetParent(scrGameManager.instance.parentContainer);
                go.layer = 11;
                go.transform.localPosition = new Vector3(RDWidth / 2, RDHeight / 2, 10.0f);
                customForeground = go.GetComponent<RDTiledBackground>();
            }

            return customForeground;
        }
        else
        {
            return rooms[index].GetTextureLayer(RDSortingLayer.Foreground);
        }
    }

    public void InvertScreenColors(bool invert, int roomIndex = TopCameraIndex)
    {
        // The same accessibility rule as the invertScreen property applies, but this adds the
        // filter if missing and targets the game's top camera or the room camera.
        var cam = roomIndex == TopCameraIndex ? game.topCamera.camera : rooms[roomIndex].camera;

        if (RDUtils.IsInAccessibilityScope() && flashIntensity < 0.3f)
        {
            invert = false;
        }

        cam.GetOrAddComponent<CameraFilterPack_Color_Invert>().enabled = invert;
    }

    public void BeatboxPulsed(Vector3 position, int number, string customText = "", float duration = 0.5f, int room = 0)
    {
        // Forwards to room 0 by default.
        game.rooms[room].BeatboxPulsed(position, number, customText, duration);
    }

    public static void CheckKeyComboForResolutionChange()
    {
        // Fires when W is pressed this frame while either Control key is held.
        if (Input.GetKeyDown(KeyCode.W) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
        {
            CycleWindowResolutions();
        }
    }

    /// <summary>
    /// Tries the next scale up from the saved one, raised to at least the minimum. If it does not
    /// fit the monitor it wraps to the minimum. For example, saved 3 tries 4 (1408 x 792); on a
    /// 1366 x 768 monitor that fails and 2 (704 x 396) is set and saved.
    /// </summary>
    public static int CycleWindowResolutions()
    {
        int currentScale = Persistence.GetResolutionScale();
        UnityEngine.Debug.Log("CycleWindowResolutions.CurrentScale: " + currentScale);

        int newScale = currentScale + 1;
        if (newScale < MinimumResolutionScale)
        {
            newScale = MinimumResolutionScale;
        }

        if (!SetResolutionWithScale(newScale, Screen.fullScreenMode))
        {
            newScale = MinimumResolutionScale;
            SetResolutionWithScale(newScale, Screen.fullScreenMode);
        }

        Persistence.SetResolutionScale(newScale);
        return newScale;
    }

    /// <summary>
    /// Checks if the scale is the maximum scale (farthest from the gray canvas preview).
    /// </summary>
    public static bool ScaleIsFullResolution(int scale)
    {
        // Scale 2 maps to the first available resolution, so the last entry is full resolution;
        // with 5 entries, scale 6 is full.
        return scale - MinimumResolutionScale == PauseMenuContentData.AvailableResolutions.Length - 1;
    }

    public static Vector2Int GetResolutionForScale(int scale)
    {
        if (ScaleIsFullResolution(scale))
        {
            Resolution highestRes = PauseMenuContentData.AvailableResolutions[PauseMenuContentData.AvailableResolutions.Length - 1];
            RDBaseDllDummy.printem($"scale {scale} is full resolution ({highestRes})");
            return new Vector2Int(highestRes.width, highestRes.height);
        }

        // Below full resolution the size is the canvas times the scale, so 4 gives 1408 x 792.
        int width = CanvasWidth * scale;
        int height = CanvasHeight * scale;
        return new Vector2Int(width, height);
    }

    public static Resolution GetHighestResolution()
    {
        int index = -1;
        int highestArea = 0;
        Resolution[] availableRes = Screen.resolutions;

        // With no reported resolutions, the current resolution is used if it is positive;
        // otherwise the window size and the display's refresh rate are used.
        if (availableRes.Length == 0)
        {
            Resolution curr = Screen.currentResolution;
            Debug.Log($"currentResolution width: {curr.width}, height {curr.height}, refreshRate {curr.refreshRateRatio}");

            if (curr.width > 0 && curr.height > 0)
            {
                Debug.Log($"returning normal {curr.width} {curr.height} {curr.refreshRateRatio}");
                return curr;
            }

            curr.width = Screen.width;
            curr.height = Screen.height;
            curr.refreshRateRatio = Screen.mainWindowDisplayInfo.refreshRate;

            Debug.Log($"returning fallback {curr.width} {curr.height} {curr.refreshRateRatio}");

            return curr;
        }

        // Keeps the largest width x height; on a tie the earlier entry wins.
        for (int i = 0; i < availableRes.Length; i++)
        {
            Resolution res = availableRes[i];
            int area = res.width * res.height;
            if (area > highestArea)
            {
                index = i;
                highestArea = area;
            }
        }

        return availableRes[index];
    }

    public static bool SetResolutionWithScale(int scale, FullScreenMode fullScreenMode)
    {
        var resolution = GetResolutionForScale(scale);

        int width = resolution.x;
        int height = resolution.y;

        Resolution monitorRes = new Resolution();
        // Monitor size comes from the Windows platform helper with a zero window handle.
        monitorRes = (PlatformHelper.instance as PlatformHelperWindows).GetCurrentMonitorResolution(IntPtr.Zero);

        // A size that fits is raised to at least 704 x 396 and applied. A size that is too big
        // changes nothing and returns false.
        if (width <= monitorRes.width && height <= monitorRes.height)
        {
            width = Math.Max(width, MinWindowWidth);
            height = Math.Max(height, MinWindowHeight);
            UnityEngine.Debug.Log($"Resolution with scale {scale}: {width}, {height}, {fullScreenMode}");
            SetResolution(width, height, fullScreenMode);
            return true;
        }

        UnityEngine.Debug.Log($"resolution was not set because it was too big: {width} x {height}, {monitorRes.ToString()}");
        return false;
    }

    public static void SetFullscreen(bool on)
    {
        // Turning on applies the default fullscreen resolution only when not already fullscreen.
        // Turning off only switches the mode to Windowed and leaves the size as it is.
        if (on)
        {
            if (!Screen.fullScreen)
            {
                SetDefaultFullscreenResolution(false);
            }
            else
            {
                RDBaseDllDummy.printem("SetFullscreenOn(): screen was already fullscreen");
            }
        }
        else
        {
            if (Screen.fullScreen)
            {
                Screen.fullScreenMode = FullScreenMode.Windowed;
                Debug.Log(Screen.fullScreenMode);
            }
            else
            {
                RDBaseDllDummy.printem("SetFullscreenOn(): screen was already windowed");
            }
        }
    }

    public static void SetDefaultFullscreenResolution(bool isSteamDeck = false)
    {

        var screenSize = Screen.currentResolution;

        int width = screenSize.width;
        // Width is the monitor's width, and height is that width over 16:9, capped at the monitor
        // height. 1920 x 1200 gives 1920 x 1080; 2560 x 1080 gives 2560 x min(1440, 1080) = 1080.
        int height = Math.Min(Mathf.RoundToInt(screenSize.width / DefaultAspectRatio), screenSize.height);
        FullScreenMode modeThatShowsTaskbarIfPresent = isSteamDeck ? FullScreenMode.Windowed : FullScreenMode.FullScreenWindow;

        Debug.Log($"Default Resolution: {width}, {height}, {FullScreenMode.FullScreenWindow}");
        SetResolution(width, height, modeThatShowsTaskbarIfPresent);
    }

    public static bool CheckForWindowDanceChanges()
    {
        // The player window is shown first; without a pending change the method returns false.
        WindowChoreographer.playerWindow.Show();
        if (!Persistence.GetHasWindowDanceChangedResolution())
        {
            return false;
        }

        FullScreenMode fullscreenMode = Persistence.GetIsFullscreen() ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        int width = Persistence.GetResolutionWidth();
        int height = Persistence.GetResolutionHeight();
        Debug.Log($"Check WindowDanceResolution: {width}, {height}, {fullscreenMode}");

        // The saved size and mode are applied and the flag cleared, so the restore happens once
        // per change.
        SetResolution(width, height, fullscreenMode);
        Persistence.SetHasWindowDanceChangedResolution(false);

        // Position is restored after WindowedSwitchTime in unscaled time, and only for windowed
        // mode.
        Sequence seq = DOTween.Sequence().SetUpdate(true);
        seq.AppendInterval(RealWindowChoreographer.WindowedSwitchTime).AppendCallback(() =>
        {
            if (fullscreenMode == FullScreenMode.Windowed)
            {
                Vector2Int pos = new Vector2Int(Persistence.GetWindowXPosition(), Persistence.GetWindowYPosition());
                Debug.Log("Restoring position to: " + pos.ToString());
                UnityPlayerWindow playerWindow = WindowChoreographer.playerWindow;
                Vector2Int maxRes = PlatformHelper.instance.WindowDanceResolution;

                // The saved position is used only when it is strictly positive and the window fits
                // inside WindowDanceResolution. For example, (100, 50) with 1408 x 792 on 1920 x
                // 1080 fits; an x of 0 resets the position.
                if (pos.x > 0 && pos.y > 0 && pos.x + width < maxRes.x && pos.y + height < maxRes.y)
                {
                    playerWindow.SetPosition(pos);
                }
                else
                {
                    playerWindow.ResetPosition();
                }
            }

            WindowChoreographer.playerWindow?.SetTitle("Rhythm Doctor");
        });
        return true;
    }

    public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
    {
        // Every resolution change is logged with its caller's stack trace.
        Debug.Log($"Changing resolution from: {Screen.currentResolution}, {Screen.fullScreenMode} to: {width} x {height}, {fullscreenMode}\n{StackTraceUtility.ExtractStackTrace()}");
        Screen.SetResolution(width, height, fullscreenMode);
    }

    /// <summary>
    /// Static, so cached textures outlive any single instance until FlushCustomLevelData runs.
    /// </summary>
    public static Dictionary<string, CachedTexture> textureCache = new Dictionary<string, CachedTexture>();

    public static void FlushCustomLevelData()
    {
        // Audio data is flushed before the textures.
        AudioManager.Instance.FlushData();

        try
        {
            // A failure while destroying textures is logged, and the cache is still cleared and
            // unused assets unloaded afterwards.
            foreach (var item in textureCache)
            {
                Destroy(textureCache[item.Key].texture);
            }
        }
        catch (Exception e)
        {
            Debug.Log($"Error releasing textures cache: {e}");
        }

        textureCache.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// One parsed entry of the ShowRooms order string: a room index and whether it appears; quad is
    /// always null here.
    /// </summary>
    public struct RoomState
    {
        public int index;
        public bool willAppear;

        public GameObject quad;

        public RoomState(int index, bool toAppear) : this()
        {
            this.index = index;
            willAppear = toAppear;
            quad = null;
        }
    }
}
