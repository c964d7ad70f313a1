/*
 * Shared base for the game's scenes. On Start it kills running DOTween tweens except those tagged
 * with a keep id, resets audio pause and every time scale to 1, and builds the cheat-code
 * detectors that each Update then polls along with keyboard shortcuts. Static GoTo helpers set
 * static scnGame fields that describe what to load, then all go through GoToScene, which records
 * the outgoing scene name and destroys audio sources before loading. The class also provides UI
 * sound helpers, an on-screen debug message drawn in OnGUI, and static platform and input flags.
 */
using System;
using System.Linq;
using GDMiniJSON;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using RDTools;

public class scnBase : RDBase
{
	public Camera wrldCamera;
	/// <summary>
	/// When true, losing window focus fully mutes audio, but only if
	/// scrGameManager.muteInBackground is also set; see FocusVolumeUpdate.
	/// </summary>
	public bool muteWhenGameUnfocused = false;
	protected static scnBase _instance;

	private float timeSinceLastDebugMessage;
	private string currentDebugMessage;

	public const bool isDesktop = true;
	public const bool isMac = false;
	public const bool isWindows = true;
	public const bool isLinux = false;

	public static scnBase instance
	{
		get
		{
			return scnBase._instance;
		}
	}

	public bool audioPaused
	{
		get
		{
			return AudioListener.pause;
		}
		set
		{
			AudioListener.pause = value;
		}
	}

	protected void Awake()
	{
		// The game scene is excluded from this check.
		if(!(this is scnGame))
			scrVfxControl.CheckForWindowDanceChanges();
	}

	protected void Start()
	{
		if (!(scrGameManager.instance == null || ink == null))
		{
			ink.activeDialoguePresent = false;
			ink.isPlaying = false;
		}

		// KillAll with false kills tweens without completing them and spares those whose id
		// matches, so tweens tagged with the keep id survive a scene reload; the editor and other
		// scenes each use a different keep id.
		if(editor != null)
		{
			string uniqueId = "noKillOnReload";
			DOTween.KillAll(false, uniqueId);
		}
		else
		{
			string uniqueId = "noKillOnReloadGeneral";
			DOTween.KillAll(false, uniqueId);
		}

		// Applies the current focus state right away instead of waiting for the next focus change.
		FocusVolumeUpdate();
		AudioListener.pause = false;
		RDTime.speed = 1;
		Time.timeScale = 1;
		DOTween.timeScale = 1;


		debugModeCheat = new RDCheatCode.CheatCode(scnBase.DebugModeCheatCode);
		samuraiModeCheat = new RDCheatCode.CheatCode(scnBase.SamuraiModeCheatCode);
		songOfTheSeaCheat = new RDCheatCode.CheatCode(scnBase.SongOfTheSeaCheatCode);

		// The cursor is hidden in the game scene unless editorMode is set, and shown in every
		// other scene.
		Cursor.visible = !(this is scnGame) || editorMode;
	}

	private static readonly KeyCode[] DebugModeCheatCode = { KeyCode.Keypad0, KeyCode.None, KeyCode.Keypad0, (KeyCode)3072, (KeyCode)1024, KeyCode.None, (KeyCode)768, (KeyCode)1280, (KeyCode)2304 };
	private static readonly KeyCode[] SamuraiModeCheatCode = { KeyCode.LeftAlt, KeyCode.RightAlt, (KeyCode)6, (KeyCode)3, (KeyCode)4, KeyCode.None, (KeyCode)1, KeyCode.Return, (KeyCode)14 };
	private static readonly KeyCode[] SongOfTheSeaCheatCode = { (KeyCode)15, (KeyCode)18, (KeyCode)17, (KeyCode)31 };

	private RDCheatCode.CheatCode debugModeCheat;
	private RDCheatCode.CheatCode samuraiModeCheat;
	private RDCheatCode.CheatCode songOfTheSeaCheat;
	protected void Update()
	{
		RDInput.Update();
		// Debug mode can also be toggled with Ctrl+Home, but either route does nothing unless
		// isDev is set.
		if (debugModeCheat.CheckCheatCode() || (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Home)))
		{
			if (isDev)
			{
				debugSettings.Debug = !debugSettings.Debug;
				ShowDebugMessage("Debug mode is now " + debugSettings.Debug.ToString(), 4f);
			}
		}

		// Toggling this mode reloads the current scene so its text is rebuilt; it is blocked in
		// the editor and in the game and custom level select scenes.
		if (samuraiModeCheat.CheckCheatCode() && editor == null && !(this is scnGame || this is scnCLS))
		{
			RDString.samuraiMode = !RDString.samuraiMode;
			scnBase.GoToScene(currentSceneName);
		}

		if (songOfTheSeaCheat.CheckCheatCode() && this is scnMenu)
		{
			scnBase.GoToLevelWithEnum(Level.SongOfTheSea);
		}

		// Booth builds use Ctrl+Shift+X to switch back and forth between the expo menu and the
		// main menu; in any other scene the shortcut does nothing.
		if (isBooth && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.X))
		{
			if (instance is scnExpoMenu)
			{
				scnBase.GoToScene("scnMenu");
			}
			else if (instance is scnMenu)
			{
				scnBase.GoToExpoLevelSelect();
			}
		}

		CheckShowPersistentDataPath();
	}

	public static void CheckShowPersistentDataPath()
	{
		// ctrl shift L
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.L))
		{
			RDUtils.RevealInExplorer(Persistence.DataPath);
		}
	}

	public virtual void OnPreBar()
	{
	}

	public virtual void OnBeat()
	{
	}

	/// <summary>
	/// Forwards the bar to every entity in the pool, so overrides should call the base method to
	/// keep entities updated.
	/// </summary>
	public virtual void OnNewBar()
	{
		foreach (Entity entity in gm.entityPool)
		{
			entity.OnNewBar();
		}
	}

	public virtual void Localize()
	{
	}

	private void OnApplicationQuit()
	{
		Persistence.SaveAll();
	}

	/// <summary>
	/// The message stays visible until duration seconds of unscaled time have passed, so pausing or
	/// slowing time does not stretch it; a new call replaces the current message and restarts the
	/// timer.
	/// </summary>
	public void ShowDebugMessage(string message, float duration = 4f)
	{
		currentDebugMessage = message;
		timeSinceLastDebugMessage = Time.unscaledTime;
		debugMessageDuration = duration;
	}

	protected void OnGUI()
	{
		if (Time.unscaledTime - timeSinceLastDebugMessage < debugMessageDuration)
		{
			RDBase.ShowGUIText(currentDebugMessage);
		}
	}

	protected void OnApplicationFocus(bool hasFocus)
	{
		GC.gameHasFocus = hasFocus;
		FocusVolumeUpdate();
	}

	private void FocusVolumeUpdate()
	{
		// Mutes only when all three conditions hold, and unmutes otherwise, so regaining focus
		// always lifts a focus-caused mute.
		scrGameManager.ToggleFullMute(muteWhenGameUnfocused && !GC.gameHasFocus && scrGameManager.muteInBackground);
	}

	public static void GoToSignupScreen()
	{
		scnBase.GoToScene("scnSignup");
	}

	public static void GoToWarning()
	{
		scnBase.GoToScene("scnWarning");
	}

	public static void GoToCalibration()
	{
		scnBase.GoToScene("scnCalibration");
	}

	public static void GoToAlphaLevelSelect()
	{
		scnBase.GoToScene("scnAlphaLevelSelect");
	}

	public static void GoToExpoLevelSelect()
	{
		scnBase.GoToScene("scnExpoMenu");
	}

	public static void GoToCustomLevelSelect()
	{
		scnBase.GoToScene("scnCLS");
	}

	public static void GoToSleevePaint()
	{
		scnBase.GoToScene("scnSleevePaint");
	}

	public static void GoToIanDesktop()
	{
		scnBase.GoToScene("scnIanDesktop");
	}

	public static void GoToRhythmWeightlifter()
	{
		scnBase.GoToScene("scnRhythmWeightlifter");
	}

	public static void GoToMainMenu()
	{
		if (isBooth)
		{
			scnBase.GoToExpoLevelSelect();
		}
		else
		{
			scnBase.GoToScene("scnMenu");
		}
	}

	public static void GoToLevelEditor()
	{
		// Two-player mode is switched off before the editor opens.
		GC.twoPlayerMode = false;
		scnBase.GoToScene("scnEditor");
	}

	public static void GoToLevelSelect()
	{
		scrVfxControl.FlushCustomLevelData();
		// The level select scene is chosen once, on first use, and then reused for the rest of the
		// session.
		if (scnBase.currentLevelSelect == null)
		{
			scnBase.currentLevelSelect = (isBooth ? "scnExpoMenu" : "scnLevelSelect");
		}
		scnBase.GoToScene(scnBase.currentLevelSelect);
	}

	public static string lastSceneName = null;

	public static string currentLevelSelect = null;

	public static void GoToLevel(string path, bool loadGameScene = true, bool attemptToLoadTutorial = false)
	{
		// A path containing either level file extension is loaded from disk; anything else is
		// treated as an internal level identifier, which is also recorded for speedrun tracking.
		if (path.Contains(".rdlevel") || path.Contains(".rdzip"))
		{
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = path;
		}
		else
		{
			scnGame.levelToLoadSource = LevelSource.InternalPath;
			SpeedrunValues.currentLevel = path;
			scnGame.internalIdentifier = path;
			scnGame.attemptToLoadTutorial = attemptToLoadTutorial;
		}

		// These per-level flags are cleared whenever a different level is loaded, so the
		// checkpoint and glitch state persist only while retrying the same level.
		if (path != Level.Boss2.ToString()) Level_Boss2.passedCheckpoint = false;
		if (path != Level.InsomniacHard.ToString()) Level_InsomniacHard.hasGlitched = false;

		// With loadGameScene false, only the static load settings are filled in and no scene
		// change happens.
		if (loadGameScene)
		{
			scnBase.GoToScene("scnGame");
		}
	}

	public static void GoToCutscene(string cutsceneName)
	{
		printes("playing cutscene " + cutsceneName);
		scnGame.levelToLoadSource = LevelSource.CutscenesPath;
		scnGame.internalIdentifier = cutsceneName;
		// Cutscenes always play at normal speed, overriding any speed left from the previous
		// level.
		scnGame.levelSpeed = 1f;
		scnBase.GoToScene("scnGame");
	}

	public static string PathForCutscene(string cutsceneName)
	{
		return "InternalLevels/Cutscenes/" + cutsceneName;
	}

	public static void GoToLevelWithEnum(Level level)
	{
		scnBase.GoToLevel(level.ToString(), true, false);
	}

	public static void GoToLevelWithSteamCustomID(string id)
	{
		printes("GoToLevelWithSteamCustomID: " + id);
	}

	public static void GoToLevelWithExternalPath(string path)
	{
		printes("GoToLevelWithPath: " + path);
		scnGame.levelToLoadSource = LevelSource.ExternalPath;
		scnGame.currentLevelPath = path;
		scnBase.GoToScene("scnGame");
	}

	public static void GoToScene(string name)
	{
		// Auto play is turned off on every scene change unless debug mode is on.
		if (!debugSettings.Debug)
		{
			debugSettings.Auto = false;
		}
		// The outgoing scene name is saved before loading so later code can tell where the player
		// came from.
		scnBase.lastSceneName = SceneManager.GetActiveScene().name;
		Singleton<AudioManager>.Instance.DestroyAllAudioSources();
		SceneManager.LoadScene(name);
	}

	public void PlayHammerSound(string group = "InterfaceSoundsParent", float pitch = 1f)
	{
		scrConductor.PlayImmediately("sndHammer", 0.8f, RDUtils.GetMixerGroup(group), pitch, 0f, false, false, false);
	}

	public void PlayCursorSound(string group = "InterfaceSoundsParent", float pitch = 1f)
	{
		scrConductor.PlayImmediately("sndPagerCursorMove", 1f, RDUtils.GetMixerGroup(group), pitch, 0f, false, false, false);
	}

	public void PlayButtonSound(string group = "InterfaceSoundsParent", float pitch = 1f)
	{
		scrConductor.PlayImmediately("sndPagerButton", 1f, RDUtils.GetMixerGroup(group), pitch, 0f, false, false, false);
	}

	public void PlayValueSound(string group = "InterfaceSoundsParent", float pitch = 1f)
	{
		scrConductor.PlayImmediately("sndPagerValue", 1f, RDUtils.GetMixerGroup(group), pitch, 0f, false, false, false);
	}

	public void PlayBorderSound(string group = "InterfaceSoundsParent", float pitch = 1f)
	{
		scrConductor.PlayImmediately("sndPagerCursorBorder", 1f, RDUtils.GetMixerGroup(group), pitch, 0f, false, false, false);
	}

	private int previousTypingSound = 0;

	private int lastTypingFrame = 0;
	public void PlayTypingSound(string group = "InterfaceSoundsParent")
	{
		// Limits typing sounds to one per frame, so several keystrokes in the same frame produce a
		// single click.
		if (Time.frameCount == this.lastTypingFrame)
		{
			return;
		}
		this.lastTypingFrame = Time.frameCount;
		string[] array = new string[]
		{
			"sndTypingInput00",
			"sndTypingInput01",
			"sndTypingInput02",
			"sndTypingInput03",
			"sndTypingInput04",
			"sndTypingInput05"
		};
		int num = UnityEngine.Random.Range(0, 6);
		// Avoids repeating the last clip by stepping to the next one and wrapping at the end: if
		// the previous clip was 2 and the roll is 2, clip 3 plays; if both are 5, clip 0 plays.
		if (num == this.previousTypingSound)
		{
			num = ((num != array.Length - 1) ? (num + 1) : 0);
		}
		string soundId = array[num];
		// The pitch is randomized within half a semitone above or below normal so repeated
		// keystrokes sound slightly different.
		float pitch = UnityEngine.Random.Range(RDUtils.PitchSemitonesToPercent(-0.5f), RDUtils.PitchSemitonesToPercent(0.5f));
		scrConductor.PlayImmediately(soundId, 1f, RDUtils.GetMixerGroup(group), pitch, 0f, false, true, false);
		this.previousTypingSound = num;
	}

	/// <summary>
	/// Set by ShowDebugMessage; OnGUI compares elapsed unscaled time against it.
	/// </summary>
	private float debugMessageDuration = 4f;

	public static bool isMobile
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}

	public static bool isSwitch
	{
		get
		{
			// A saved flag can force Switch behaviour even when not running on that platform.
			return Persistence.GetSwitchFlag() || Application.platform == RuntimePlatform.Switch;
		}
	}

	public static bool isXbox
	{
		get
		{
			return false;
		}
	}

	public static bool isMicrosoft
	{
		get
		{
			return false;
		}
	}

	public static bool isSteamDeck
	{
		get
		{
			return Persistence.GetFeatureSet() == FeatureSet.SteamDeck;
		}
	}

	public static bool isConsole
	{
		get
		{
			// The Steam Deck feature set counts as a console here, alongside Xbox and Switch.
			return isXbox || isSwitch || isSteamDeck;
		}
	}

	public static bool isBooth
	{
		get
		{
			return RDC.booth;
		}
	}

	public static bool isCustomButton
	{
		get
		{
			return Persistence.GetCustomButtonFlag();
		}
	}

	public static bool isDivekick
	{
		get
		{
			return false;
		}
	}

	public static bool isGamepad
	{
		get
		{
			Rewired.Controller lastActiveController = Rewired.ReInput.controllers.GetLastActiveController();
			// True when the most recently used controller is neither keyboard nor mouse, or when
			// Xbox or the Steam Deck debug setting applies; if no controller has been used yet,
			// only those two flags decide.
			return scnBase.isXbox || debugSettings.RunningOnSteamDeck || (lastActiveController != null && lastActiveController.type != Rewired.ControllerType.Keyboard && lastActiveController.type != Rewired.ControllerType.Mouse);
		}
	}
}
