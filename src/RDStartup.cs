/*
 * Runs the game's one-time startup before the first scene loads. Setup is guarded by
 * hasInitialized and then calls a fixed sequence of steps. These steps fill static lookup tables
 * from Resources JSON, textures and enums, connect Steam, create Rewired and narration objects,
 * load saved preferences, and settle the window size and position. Several steps depend on earlier
 * ones: settings are read only after Persistence.Load, and InitResolution reads the PlatformHelper
 * installed by LoadPlatformHelpers. Every Error, Exception or Assert message logged after the log
 * hook is attached goes to an ErrorCanvas that is created the first time it is needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using RDLevelEditor;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static LevelValidation;
using static RDStartup;
using Convert = System.Convert;
using Debug = UnityEngine.Debug;
using Directory = System.IO.Directory;
using DirectoryInfo = System.IO.DirectoryInfo;
using ImmutableDictionary = System.Collections.Immutable.ImmutableDictionary;
using Path = System.IO.Path;
using Screen = UnityEngine.Screen;
using SearchOption = System.IO.SearchOption;
using Thread = System.Threading.Thread;
using Time = UnityEngine.Time;
using Vector2Int = UnityEngine.Vector2Int;

public static class RDStartup
{
	/// <summary>
	/// Set by SetupApplicationSettings to the name of the scene that is active when that step runs.
	/// </summary>
	public static string firstScene = "";
	/// <summary>
	/// Once true, later calls to Setup return at once; nothing in this class resets it.
	/// </summary>
	public static bool hasInitialized = false;
	/// <summary>
	/// Created empty here; nothing in this class reads or writes these per-level counters.
	/// </summary>
	public static Dictionary<Type, Dictionary<int, int>> levelDeathsAtBars = new Dictionary<Type, Dictionary<int, int>>();
	public static Dictionary<Type, int> levelTries = new Dictionary<Type, int>();
	/// <summary>
	/// Created on the first error by LogMessageReceived and reused for every error after that.
	/// </summary>
	public static ErrorCanvas errorCanvas;

	/// <summary>
	/// Unity calls this automatically before the first scene loads, so the tables it fills exist
	/// before any scene object's Awake runs.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void Setup()
	{
		if (hasInitialized)
		{
			return;
		}
		hasInitialized = true;
		// The old error folder is removed before the log hook is attached, and a failed delete
		// logs only a warning, so this step can never open the error canvas.
		StartupLog("ClearErrorDictionary");
		ClearErrorDictionary();
		// From here on, errors logged by later steps, including StartupLogError, reach the error
		// canvas instead of stopping startup.
		Application.logMessageReceived += LogMessageReceived;
		StartupLog("SetDebugMode");
		SetDebugMode();
		StartupLog("DeterminePlatform");
		DeterminePlatform();
		StartupLog("DetermineAppLocation");
		DetermineAppLocation();
		StartupLog("SetBuildDateAndCommit");
		SetBuildDateAndCommit();
		StartupLog("Loading Steam SDK");
		// With ForceNoSteamworks set, no Steam call is made at all. Workshop setup also needs a
		// successful connection, and GetSteamBranch checks the same initialized flag.
		if (!DebugSettings.instance.ForceNoSteamworks)
		{
			SteamIntegration.Setup();
			SteamIntegration.OpenConnection();
			if (SteamIntegration.initialized)
			{
				SteamWorkshop.Initialize();
			}
		}
		StartupLog("Instantiating Rewired");
		UnityEngine.Object.Instantiate(RDC.data.rewiredManager.gameObject);
		StartupLog("Instantiating Narration");
		UnityEngine.Object.Instantiate(RDC.data.narration.gameObject);
		StartupLog("LoadLevelMetadata");
		LoadLevelMetadata();
		// Fixes the thread culture so later culture-sensitive parsing and formatting on this
		// thread behave the same whatever the system locale is.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
		StartupLog("Persistence.Load");
		Persistence.Load();
		// These reads depend on Persistence.Load having run on the line above.
		GC.showAbsoluteOffsets = Persistence.GetFrameOffsets();
		GC.d_showMarginsNumerically = Persistence.GetErrorMargins();
		DebugSettings.instance.InstantDialogue = Persistence.GetInstantDialogue();
		DebugSettings.instance.PaigeStays = Persistence.GetPaigeEnding();
		WindowMovement windowMovement = Persistence.GetWindowMovement();
		// Runs at most once per save: the OBS flag is stored, so a player who later chooses None
		// again keeps that choice.
		if (!Persistence.GetOBSFirstDetected() && RDUtils.IsOBSActive() && Persistence.GetWindowMovement() == WindowMovement.None)
		{
			StartupLog("OBS detected for the first time, setting window dance movement to one screen");
			Persistence.SetOBSFirstDetected(value: true);
			Persistence.SetWindowMovement(WindowMovement.OneScreen);
			windowMovement = WindowMovement.OneScreen;
		}
		// IndexOf returns -1 when the stored value is not in the list, and the clamp turns that
		// into 0, so an unknown saved value falls back to the first option.
		int windowMovementIndex = Array.IndexOf(PauseMenuContentData.WindowMovements, windowMovement);
		windowMovementIndex = Mathf.Clamp(windowMovementIndex, 0, PauseMenuContentData.WindowMovements.Length);
		RDC.windowMovement = PauseMenuContentData.WindowMovements[windowMovementIndex];
		StartupLog("LoadNarration");
		Narration.LoadNarration(false);
		StartupLog("LoadPlatformHelpers");
		// Must come before InitResolution, which reads PlatformHelper.instance and its player
		// window.
		LoadPlatformHelpers();
		StartupLog("SetupApplicationSettings");
		SetupApplicationSettings();
		StartupLog("GetSteamBranch");
		GetSteamBranch();
		StartupLog("SetupSystems");
		SetupSystems();
		StartupLog("PrewarmShaders");
		PrewarmShaders();
		StartupLog("DeleteTempUnzippingFolder");
		DeleteTempUnzippingFolder();
		StartupLog("LoadRichPresence");
		LoadRichPresence();
		StartupLog("SetupFileURLHandler");
		SetupFileURLHandler();
		StartupLog("LoadSavedVolumes");
		scrGameManager.LoadSavedVolumes();
		StartupLog("LoadRowMarkers");
		LoadRowMarkers();
		StartupLog("InitResolution");
		InitResolution();
		StartupLog("PopulateExpressionGroupDictionary");
		PopulateExpressionGroupDictionary();
		StartupLog("LoadLevelEditorProperties");
		LoadLevelEditorProperties();
		StartupLog("LoadCharacters");
		LoadBaseCharacters();
		StartupLog("<color=green>RDStartup done!</color>");
	}

	/// <summary>
	/// Editor and player builds of one OS map to the same Platform, and any runtime not listed
	/// falls back to Windows.
	/// </summary>
	private static void DeterminePlatform()
	{
		RDBase.platform = (Application.platform switch
		{
			RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsEditor => Platform.Windows,
			RuntimePlatform.OSXPlayer or RuntimePlatform.OSXEditor => Platform.Mac,
			RuntimePlatform.LinuxPlayer or RuntimePlatform.LinuxEditor => Platform.Linux,
			RuntimePlatform.Android => Platform.Android,
			RuntimePlatform.IPhonePlayer => Platform.iOS,
			RuntimePlatform.Switch => Platform.Switch,
			RuntimePlatform.WebGLPlayer => Platform.WebGL,
			RuntimePlatform.XboxOne or RuntimePlatform.GameCoreXboxSeries or RuntimePlatform.GameCoreXboxOne => Platform.Xbox,
			_ => Platform.Windows,
		});
		StartupLog(string.Format("Setting platform to {0}.", RDBase.platform));
	}

	/// <summary>
	/// Builds the editor's per-tab event lists from the LevelEditorProperties JSON. For each tab,
	/// the event list and the keycode list are filled in step, so index i in one matches index i in
	/// the other. It uses Dictionary.Add, so running it a second time would throw on the first tab;
	/// Setup's guard keeps it to a single run.
	/// </summary>
	private static void LoadLevelEditorProperties()
	{
		Dictionary<string, object> dictionary = Json.Deserialize(Resources.Load<TextAsset>("LevelEditorProperties").text) as Dictionary<string, object>;
		Dictionary<string, object> orDefault = dictionary["tabs"] as Dictionary<string, object>;
		Dictionary<Tab, List<LevelEventType>> levelEventTabs = RDEditorConstants.levelEventTabs;
		Dictionary<Tab, List<RDEditorKeycode>> eventKeyCodes = RDEditorConstants.eventKeyCodes;
		Dictionary<GameSoundType, GameSoundType[]> gameSoundGroups = RDEditorConstants.gameSoundGroups;
		Dictionary<Tab, List<LevelEventType>> hiddenEvents = RDEditorConstants.hiddenEvents;
		foreach (KeyValuePair<string, object> item14 in orDefault)
		{
			// Enum.Parse throws on any name it does not know, so every key in the JSON must match
			// an enum member exactly.
			Tab tab = (Tab)Enum.Parse(typeof(Tab), item14.Key);
			Dictionary<string, object> dictionary2 = item14.Value as Dictionary<string, object>;
			List<LevelEventType> list = new List<LevelEventType>();
			List<LevelEventType> list2 = new List<LevelEventType>();
			List<RDEditorKeycode> list3 = new List<RDEditorKeycode>();
			foreach (KeyValuePair<string, object> item15 in dictionary2)
			{
				LevelEventType levelEventType = (LevelEventType)Enum.Parse(typeof(LevelEventType), item15.Key);
				Dictionary<string, object> dictionary3 = item15.Value as Dictionary<string, object>;
				// An event marked "pro" is skipped before it reaches any list, which keeps the
				// event and keycode lists aligned for non-dev builds.
				dictionary3.TryGetValueAs("pro", out bool result, false);
				if (result && !RDBase.isDev)
				{
					continue;
				}
				// An entry without "key" or "shift" still gets a keycode entry (None, no shift),
				// so the keycode list never falls out of step with the event list.
				KeyCode key = KeyCode.None;
				bool shift = false;
				if (dictionary3.TryGetValue("key", out var value))
				{
					key = (KeyCode)Enum.Parse(typeof(KeyCode), value as string);
				}
				if (dictionary3.TryGetValue("shift", out var value2))
				{
					shift = Convert.ToBoolean(value2);
				}
				// Unlisted events still go into the main list too; hiddenEvents only marks them.
				if (dictionary3.TryGetValue("unlisted", out var value3) && Convert.ToBoolean(value3))
				{
					list2.Add(levelEventType);
				}
				RDEditorKeycode item = new RDEditorKeycode
				{
					key = key,
					shift = shift
				};
				list3.Add(item);
				list.Add(levelEventType);
			}
			levelEventTabs.Add(tab, list);
			hiddenEvents.Add(tab, list2);
			eventKeyCodes.Add(tab, list3);
		}
		// Each sound group key maps to an array of GameSoundType values parsed from the JSON
		// string list, keeping the list's order.
		Dictionary<string, object> dictionary4 = dictionary["gameSoundGroups"] as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> item16 in dictionary4)
		{
			GameSoundType key2 = (GameSoundType)Enum.Parse(typeof(GameSoundType), item16.Key);
			List<object> list4 = item16.Value as List<object>;
			GameSoundType[] array = new GameSoundType[list4.Count];
			for (int i = 0; i < list4.Count; i++)
			{
				array[i] = (GameSoundType)Enum.Parse(typeof(GameSoundType), list4[i] as string);
			}
			gameSoundGroups.Add(key2, array);
		}
		// ToImmutableDictionary throws on duplicate keys. Two conditional types with the same
		// name, or two event types with the same eventTypeEnum, would therefore stop startup here.
		Type[] types = Assembly.GetExecutingAssembly().GetTypes();
		GC.conditionalsInfo = types.Where((Type t) => t.IsDefined(typeof(ConditionalInfoAttribute))).Select((Func<Type, ConditionalInfo>)((Type t) => new ConditionalInfo(t))).ToImmutableDictionary((Func<ConditionalInfo, string>)((ConditionalInfo i) => i.name), (Func<ConditionalInfo, ConditionalInfo>)((ConditionalInfo i) => i));
		GC.levelEventsInfo = types.Where((Type t) => t.IsDefined(typeof(LevelEventInfoAttribute))).Select((Func<Type, LevelEventInfo>)((Type t) => new LevelEventInfo(t))).ToImmutableDictionary((Func<LevelEventInfo, LevelEventType>)((LevelEventInfo i) => i.eventTypeEnum), (Func<LevelEventInfo, LevelEventInfo>)((LevelEventInfo i) => i));
		LevelEventType[] values = RDUtils.GetValues<LevelEventType>();
		// Every LevelEventType except None and CommentShow must have a LevelEventInfo. A gap is
		// logged as an error, which shows on the error canvas but does not throw.
		foreach (LevelEventType levelEventType2 in values)
		{
			if (levelEventType2 == LevelEventType.None || levelEventType2 == LevelEventType.CommentShow)
			{
				continue;
			}
			if (!GC.levelEventsInfo.ContainsKey(levelEventType2))
			{
				StartupLogError($"LevelEventType.{levelEventType2} is missing in GC.levelEventsInfo. " + "This means that the associated level event is missing a LevelEventInfoAttribute.");
			}
		}
	}

	/// <summary>
	/// Replaces baseCharacterAnimations with a new table holding one entry per Character value.
	/// Assets come from Resources/Characters under the enum name, plus "_outline", "_glow" and
	/// "_freeze" suffixes; for Samurai, for example, the glow texture is "Characters/Samurai_glow".
	/// An asset that is missing comes through as null.
	/// </summary>
	private static void LoadBaseCharacters()
	{
		Dictionary<Character, CustomAnimationData> dictionary = scrChar.baseCharacterAnimations = new Dictionary<Character, CustomAnimationData>();
		Character[] array = (Character[])Enum.GetValues(typeof(Character));
		for (int i = 0; i < array.Length; i++)
		{
			Character key = array[i];
			CustomAnimationData value = default(CustomAnimationData);
			string characterName = key.ToString();
			string caText = Resources.Load<TextAsset>(Path.Combine("Characters", characterName))?.text;
			Texture2D ca = Resources.Load<Texture2D>(Path.Combine("Characters", characterName));
			Texture2D overlay = Resources.Load<Texture2D>(Path.Combine("Characters", characterName + "_outline"));
			Texture2D glow = Resources.Load<Texture2D>(Path.Combine("Characters", characterName + "_glow"));
			Texture2D freeze = Resources.Load<Texture2D>(Path.Combine("Characters", characterName + "_freeze"));
			_ = (AudioClip)Resources.Load(Path.Combine("Sfx/SpeechTickers", "sndSpeech" + characterName));
			value.Setup(caText, ca, overlay, glow, freeze);
			value.name = characterName;
			dictionary.Add(key, value);
		}
	}

	/// <summary>
	/// Adds an empty expression group for each Character that has none and leaves existing groups
	/// untouched, so calling it again changes nothing.
	/// </summary>
	private static void PopulateExpressionGroupDictionary()
	{
		Character[] array = (Character[])Enum.GetValues(typeof(Character));
		foreach (Character key in array)
		{
			if (!GC.characterExpressions.ContainsKey(key))
			{
				GC.characterExpressions.Add(key, new CharacterExpressionGroup());
			}
		}
	}

	public static void LoadPlatformHelpers()
	{
		// Installs the Windows helper whatever platform DeterminePlatform chose.
		PlatformHelper.instance = new PlatformHelperWindows();
	}

	/// <summary>
	/// Puts application settings back to a known state. vSync is forced on for Xbox and otherwise
	/// follows the saved preference. A sleepTimeout of -1 is Unity's NeverSleep, and timeScale is
	/// reset to 1 in case an earlier session left it changed.
	/// </summary>
	private static void SetupApplicationSettings()
	{
		firstScene = SceneManager.GetActiveScene().name;
		Application.runInBackground = true;
		Application.targetFrameRate = 120;
		StartupLog($"Framerate set to {Application.targetFrameRate}fps");
		QualitySettings.vSyncCount = (scnBase.isXbox ? 1 : (Persistence.GetVSync() ? 1 : 0));
		Screen.sleepTimeout = -1;
		Time.timeScale = 1f;
		LEDSign.showMarginError = false;
		scnGame.pauseBlocked = false;
	}

	private static void SetupSystems()
	{
		RDString.Setup();
		RDInput.Setup();
		RDCalibration.Setup();
	}

	private static void PrewarmShaders()
	{
	}

	private static void LoadRichPresence()
	{
		new GameObject("RichPresence").AddComponent<RDRichPresence>();
	}

	private static void GetSteamBranch()
	{
		// GetCurrentBetaName fills a buffer of at most 20 characters and returns false on the
		// default branch, in which case steamBranchName keeps its old value.
		if (SteamIntegration.initialized && SteamApps.GetCurrentBetaName(out var name, 20))
		{
			GC.steamBranchName = name;
		}
	}

	private static void PrintArguments()
	{
		// Logs each command-line argument with its index, for example "ARG 0: <executable path>".
		string[] commandLineArgs = Environment.GetCommandLineArgs();
		for (int i = 0; i < commandLineArgs.Length; i++)
		{
			Debug.Log($"ARG {i}: {commandLineArgs[i]}");
			if (commandLineArgs[i] == "-folderInput")
			{
				_ = commandLineArgs[i + 1];
			}
		}
	}

	/// <summary>
	/// Clears leftover unzipped levels. Attributes are reset at once, but the delete runs on a
	/// background task that Setup does not wait for, so startup goes on while it retries.
	/// </summary>
	private static void DeleteTempUnzippingFolder()
	{
		string tempFolder = TempLevelsFolder;
		if (Directory.Exists(tempFolder))
		{
			RDUtils.SetDirectoryAttributes(tempFolder);
			Task.Factory.StartNew(async delegate
			{
				// A non-empty result from TryDeleteDirectory counts as failure and is only logged
				// as a warning.
				if (!RDUtils.IsNullOrEmpty(await RDUtils.TryDeleteDirectory(tempFolder, 10, 30)))
				{
					Debug.LogWarning("Error deleting temps folder");
				}
			});
		}
	}

	/// <summary>
	/// Removes error reports left by an earlier session. Any exception is caught and logged as a
	/// warning.
	/// </summary>
	private static void ClearErrorDictionary()
	{
		string errorDirectoryPath = ErrorCanvas.ErrorDirectoryPath;
		if (Directory.Exists(errorDirectoryPath))
		{
			try
			{
				RDUtils.SetDirectoryAttributes(errorDirectoryPath);
				Directory.Delete(errorDirectoryPath, recursive: true);
			}
			catch (Exception ex)
			{
				Debug.LogWarning("Error deleting errors folder: " + ex.Message);
			}
		}
	}

	public static void DetermineAppLocation()
	{
		bool isInSteamLibrary = false;
		StartupLog("Platform: " + Application.platform.ToString());
		// The parent of dataPath is the install folder. On macOS dataPath sits inside the app
		// bundle's Contents folder, so one more step up is needed to reach it.
		DirectoryInfo directoryInfo = new DirectoryInfo(Application.dataPath)?.Parent;
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			directoryInfo = directoryInfo?.Parent;
		}
		// For example, an install at ".../steamapps/common/Game" with data in "Game/Game_Data"
		// gives parent "common" and grandparent "steamapps", so the flag is true.
		if (directoryInfo != null && directoryInfo.Parent?.Name == "common" && directoryInfo.Parent?.Parent?.Name == "steamapps")
		{
			isInSteamLibrary = true;
		}
		StartupLog("isInSteamLibrary: " + isInSteamLibrary);
		RDBase.appIsInSteamLibrary = isInSteamLibrary;
	}

	/// <summary>
	/// Makes the window at least 704x396 and exactly 16:9, then moves a windowed player back on
	/// screen if it has drifted off the stage. Xbox skips all of this and gets a fixed 1920x1080
	/// fullscreen.
	/// </summary>
	private static void InitResolution()
	{
		if (scnBase.isXbox)
		{
			Screen.SetResolution(1920, 1080, fullscreen: true);
			return;
		}
		Vector2Int vector2Int = new Vector2Int(Screen.width, Screen.height);
		StartupLog($"InitResolution: Current resolution ({vector2Int}).");
		Vector2Int vector2Int2 = vector2Int;
		// A window smaller than the minimum in either dimension is replaced entirely by 704x396,
		// which is already 16:9 and so passes the next check unchanged.
		if (vector2Int2.x < 704 || vector2Int2.y < 396)
		{
			vector2Int2 = new Vector2Int(704, 396);
			StartupLog($"InitResolution: Window size too small; defaulting to smallest size ({vector2Int2}).");
		}
		// The height is recomputed from the width. For example, 1280x1024 has a ratio of 1.25, so
		// y becomes round(1280/1.7777778) = 720, giving 1280x720.
		if (Mathf.Abs((float)vector2Int2.x / (float)vector2Int2.y - 16f / 9f) > 0.01f)
		{
			vector2Int2.y = Mathf.RoundToInt((float)vector2Int2.x / 1.7777778f);
			StartupLog($"InitResolution: Window aspect ratio is not 16:9, chanding to that ({vector2Int2}).");
		}
		bool sizeChanged = vector2Int != vector2Int2;
		if (sizeChanged)
		{
			// In the editor the view size is set through the player window, and in a build through
			// scrVfxControl, keeping the current fullscreen mode.
			if (Application.isEditor && PlatformHelper.instance?.playerWindow != null)
			{
				PlatformHelper.instance.playerWindow.SetViewSize(vector2Int2);
			}
			else
			{
				scrVfxControl.SetResolution(vector2Int2.x, vector2Int2.y, Screen.fullScreenMode);
			}
			StartupLog($"InitResolution: Size changed to {vector2Int2.x}");
		}
		if (Screen.fullScreenMode == FullScreenMode.Windowed)
		{
			PlatformHelper instance = PlatformHelper.instance;
			UnityPlayerWindow unityPlayerWindow = instance?.playerWindow;
			if (unityPlayerWindow != null)
			{
				Vector2Int position = unityPlayerWindow.GetPosition();
				Vector2Int windowDanceResolution = instance.WindowDanceResolution;
				StartupLog($"InitResolution: {position}, stageSize {windowDanceResolution}");
				// Resets the window when 100 pixels or fewer of it would lie inside the stage on
				// any side. For example, a window at x = -1200 with width 1280 has only 80 pixels
				// showing.
				if (position.x + vector2Int2.x <= 100 || position.y + vector2Int2.y <= 100 || windowDanceResolution.x - position.x <= 100 || windowDanceResolution.y - position.y <= 100)
				{
					StartupLog("InitResolution: Resetting position because it's out of bounds.");
					// The reset waits 0.5 s after a resize and 0.1 s otherwise. Its update ignores
					// timeScale, and it is tagged with the "noKillOnReloadGeneral" id.
					DOVirtual.DelayedCall(sizeChanged ? 0.5f : 0.1f, delegate
					{
						unityPlayerWindow.ResetPosition(null);
					}).SetUpdate(isIndependentUpdate: true).Done()
						.SetId("noKillOnReloadGeneral");
				}
			}
		}
	}

	private static void CheckSteamDemoExpiry()
	{
	}

	/// <summary>
	/// Maps marker names to CPU icon sprites. A value with a static icon uses its own name as the
	/// key. Otherwise its animation frames are loaded from 1 upward until the first missing frame,
	/// and each is keyed by name plus frame number, for example "X1", "X2" and "X3" for three
	/// frames.
	/// </summary>
	private static void LoadRowMarkers()
	{
		RowEntity.markersDict = new Dictionary<string, Sprite>();
		void AddMarker(Enum e)
		{
			Array values = Enum.GetValues(e.GetType());
			foreach (object item in values)
			{
				string markerName = item.ToString();
				Sprite sprite = Resources.Load<Sprite>("CPUIcons/" + markerName);
				if (sprite != null)
				{
					RowEntity.markersDict.Add(markerName, sprite);
					continue;
				}
				int frame = 1;
				do
				{
					sprite = Resources.Load<Sprite>(string.Format("CPUIcons/Animations/{0}_marker_{1}", markerName, frame));
					if (sprite != null)
					{
						RowEntity.markersDict.Add(markerName + frame, sprite);
						frame++;
					}
				}
				while (sprite != null);
			}
		}
		// Only the enum type of the argument matters here; every value of Character, and then of
		// RDPlayer, is loaded. A name shared by both enums would make Add throw.
		AddMarker(Character.Samurai);
		AddMarker(RDPlayer.P1);
	}

	/// <summary>
	/// Rebuilds GC.levelMetadata and GC.levelCount from the levelMetadata JSON, whose keys become
	/// the metadata ids.
	/// </summary>
	private static void LoadLevelMetadata()
	{
		string name2 = "levelMetadata";
		Dictionary<string, object> dictionary = Json.Deserialize(Resources.Load<TextAsset>(name2).text) as Dictionary<string, object>;
		// Returns null when "Guest N" is absent, so missing guest slots stay null. Type, link and
		// link type are optional.
		GuestData GetGuest(int nr, Dictionary<string, object> levelProperties)
		{
			GuestData result2 = new GuestData();
			if (!levelProperties.TryGetValueAs<string, object, string>(string.Format("Guest {0}", nr), out result2.name))
			{
				return null;
			}
			if (levelProperties.TryGetValueAs<string, object, string>(string.Format("Guest {0} Type", nr), out var result3))
			{
				result2.type = GetGuestTypeLocKey(result3);
			}
			levelProperties.TryGetValueAs<string, object, string>(string.Format("Guest {0} Link", nr), out result2.link);
			levelProperties.TryGetValueAs<string, object, string>(string.Format("Guest {0} Link Type", nr), out result2.linkType);
			return result2;
		}
		GC.levelMetadata = new Dictionary<Level, LevelMetadata>();
		GC.levelCount = 0;
		foreach (KeyValuePair<string, object> item14 in dictionary)
		{
			LevelMetadata value2 = new LevelMetadata();
			value2.id = item14.Key;
			Dictionary<string, object> levelProperties2 = item14.Value as Dictionary<string, object>;
			levelProperties2.TryGetValueAs("Unity Name", out string result4);
			// A failed parse leaves the default Level value. Entries that end up as Level.None are
			// skipped and are neither counted nor stored.
			Enum.TryParse<Level>(result4, out var result5);
			if (result5 == Level.None)
			{
				continue;
			}
			if (levelProperties2.TryGetValueAs("BPM", out object result6))
			{
				value2.bpm = Convert.ToSingle(result6);
			}
			if (levelProperties2.TryGetValueAs("LevelType", out string result7))
			{
				Enum.TryParse<LevelType>(result7, out value2.type);
			}
			// levelCount counts every level that is not Disabled, except GongXi,
			// RhythmWeightlifter and Halloween.
			if (value2.type != LevelType.Disabled && result5 != Level.GongXi && result5 != Level.RhythmWeightlifter && result5 != Level.Halloween)
			{
				GC.levelCount++;
			}
			if (levelProperties2.TryGetValueAs<string, object, List<object>>("Ward Character", out var result8))
			{
				// The array has one slot per JSON entry, in the same order, with each string
				// parsed as a Character.
				value2.characters = new Character[result8.Count];
				for (int i = 0; i < result8.Count; i++)
				{
					value2.characters[i] = Character.None;
					Enum.TryParse<Character>(result8[i] as string, out value2.characters[i]);
				}
			}
			if (levelProperties2.TryGetValueAs<string, object, List<object>>("Portrait", out var result9))
			{
				value2.portraits = new Character[result9.Count];
				for (int j = 0; j < result9.Count; j++)
				{
					value2.portraits[j] = Character.None;
					Enum.TryParse<Character>(result9[j] as string, out value2.portraits[j]);
				}
			}
			value2.guest1 = GetGuest(1, levelProperties2);
			value2.guest2 = GetGuest(2, levelProperties2);
			value2.guest3 = GetGuest(3, levelProperties2);
			value2.guest4 = GetGuest(4, levelProperties2);
			// Add throws if two JSON entries resolve to the same Level.
			GC.levelMetadata.Add(result5, value2);
		}
	}

	private static string GetGuestTypeLocKey(string str)
	{
		// Turns a guest type into a key with no spaces; for example, "Cover Art by" becomes "Cover
		// Art" and then "CoverArt".
		return str.Replace(" by", "").Replace(" ", "");
	}

	private static void LogMessageReceived(string logString, string stackTrace, LogType type)
	{
		// Logs and warnings are ignored; only Error, Exception and Assert reach the canvas.
		if (type != LogType.Error && type != LogType.Exception && type != LogType.Assert)
		{
			return;
		}
		if (errorCanvas == null)
		{
			errorCanvas = UnityEngine.Object.Instantiate(RDConstants.data.errorCanvas).GetComponent<ErrorCanvas>();
		}
		// The report is the log type on the first line, then the message, then the stack trace.
		string errorMessage = $"{type}:\n{logString}\n{stackTrace}";
		errorCanvas.StartErrorProcess(errorMessage);
		RDBaseDllDummy.printes(errorMessage);
	}

	private static void SetupFileURLHandler()
	{
		StartupLog("UrlProtocolHandler.SetupProtocol");
		UrlProtocolHandler.SetupProtocol();
	}

	/// <summary>
	/// Builds a version line such as "Version r&lt;release&gt; (&lt;date&gt;, &lt;commit&gt;)" from
	/// the buildDate and buildCommit text assets, and stores each one in Releases when it is
	/// present.
	/// </summary>
	private static void SetBuildDateAndCommit()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("buildDate");
		string log = "Version ";
		if (textAsset != null)
		{
			Releases.buildDate = textAsset.text;
			log += $"r{Releases.releaseNumber} ({Releases.buildDate}";
		}
		TextAsset textAsset2 = Resources.Load<TextAsset>("buildCommit");
		if (textAsset2 != null)
		{
			Releases.buildCommit = textAsset2.text;
			log = log + ", " + Releases.buildCommit;
		}
		log += ")";
		StartupLog(log);
	}

	private static void SetDebugMode()
	{
		// Debug.isDebugBuild is true in the editor and in development builds, so the debug flag
		// follows the build type.
		DebugSettings.instance.Debug = Debug.isDebugBuild;
	}

	private static void StartupLog(object log)
	{
		Debug.Log($"Startup: {log}");
	}

	private static void StartupLogError(object log)
	{
		// Because it uses LogError, this also goes through LogMessageReceived and shows the error
		// canvas.
		Debug.LogError($"Startup Error: {log}");
	}
}
