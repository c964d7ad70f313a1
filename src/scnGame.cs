/*
 * Runs a level in the game scene. Start prepares rooms and effects, then LoadLevel reads the
 * level, builds rows, sets up or removes window dancing, loads assets and, outside the editor,
 * starts the conductor. Each bar, OnPreBar and OnNewBar run the level's actions and replay the
 * classic and oneshot loops registered here. Beats become objects with input and release song
 * times, kept in beats until cleared. OnMistakeOrHeal can enter low health or fail the level.
 * Static fields carry settings such as the checkpoint across scene reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scnBase scene controller; its Awake only registers it as the scene instance.
/// </summary>
public class scnGame : scnBase
{
	public class HitInfo
	{
		public OffsetType offsetType;
	}

	/// <summary>
	/// Null when the current scene instance is not a scnGame, which GetHitMargin allows for.
	/// </summary>
	public new static scnGame instance => scnBase.instance as scnGame;

	/// <summary>
	/// Read when levelToLoadSource is ExternalPath; ReadLevelText may replace it with the unzipped
	/// file's path.
	/// </summary>
	public static string currentLevelPath;

	/// <summary>
	/// The Resources name used for internal and cutscene levels.
	/// </summary>
	public static string internalIdentifier;

	public static LevelSource levelToLoadSource;

	/// <summary>
	/// Passed to StartTheGame, which makes it Time.timeScale, when a level starts outside the
	/// editor.
	/// </summary>
	public static float levelSpeed = 1f;

	public static bool attemptToLoadTutorial;

	public static bool forceNextTimeStartImmediately;

	/// <summary>
	/// Blocks pausing but not resuming: TogglePauseGame still unpauses a paused game.
	/// </summary>
	public static bool pauseBlocked;

	public static int lastBarDiedAt;

	/// <summary>
	/// Survives the scene reload that Restart causes; LoadLevel moves it into barToScrubTo and
	/// zeroes it, so it applies to one load only.
	/// </summary>
	public static int checkpointBarToStartAt;

	public static DefibMode p1DefibMode;

	public static DefibMode p2DefibMode;

	/// <summary>
	/// Cleared, along with p2HitTimes, every time StartTheGame runs.
	/// </summary>
	public static List<float> p1HitTimes = new List<float>();

	public static List<float> p2HitTimes = new List<float>();

	public LevelBase currentLevel;

	public string levelIdentifier;

	/// <summary>
	/// Indexed by row id; a row's ent is null after DeleteRow.
	/// </summary>
	public Row[] rows;

	public RDRoom[] rooms;

	/// <summary>
	/// Every live Beat object; NewBeat adds to it, and DeleteRow and StopBeats destroy and remove.
	/// </summary>
	public List<Beat> beats = new List<Beat>();

	/// <summary>
	/// Indexed by classic beat id; true lets PlayClassicLoops play that loop. Only OnBeatClassic
	/// grows the array, OnBeat and OffBeat do not.
	/// </summary>
	public bool[] beatAlarm;

	public List<HitInfo> allHitOffsets = new List<HitInfo>();

	/// <summary>
	/// One list per row, rebuilt empty by every MakeRow call.
	/// </summary>
	public List<HitInfo>[] rowsHitOffsets;

	public List<int> rowSortOrder = new List<int>();

	public List<GameObject> renderTextureQuads = new List<GameObject>();

	public scrHandController handController0;

	public scrHandController handController1;

	public scrHandController handController2;

	public scrHandController handController3;

	public scrHandController handControllerOnTop;

	public HPBarController hpController;

	public MistakesManager mistakesManager;

	public Rankscreen rankscreen;

	public RDPauseMenu pauseMenu;

	public LEDSign statusText;

	public WindowChoreographer windowChoreographer;

	public SimulateWD simulateWD;

	public TopCamera topCamera;

	public WindowCamera windowCamera;

	public UICamera uiCamera;

	public AudioListener listener;

	public Canvas canvas;

	public GameObject customBackground;

	public GameObject maskFlash;

	public Image frontOfAllOverlay;

	public Text flashTextUI;

	public Text textMask;

	public RawImage textMaskTexture;

	public Text syncText;

	public MultiplayerAppearance multiplayerAppearance;

	public GameState gameState;

	public ShadowRowStyle shadowRowStyle;

	public Color flashBorderColor;

	public int shadowIdBeatOffset;

	public int roomScale;

	public int barToSkipToOnSlash;

	/// <summary>
	/// The bar to scrub to after loading; a value above 1 makes the conductor scrub.
	/// </summary>
	public int barToScrubTo;

	/// <summary>
	/// Finger id owning the left half of the screen, or -1 when none; rightFinger is the same for
	/// the right half.
	/// </summary>
	public int leftFinger = -1;

	public int rightFinger = -1;

	public float visualSpeed = 1f;

	public float oneshotSlowdownMultiplier = 1f;

	public float syncHitRemainingTime;

	public bool paused;

	public bool playing;

	public bool started;

	/// <summary>
	/// Set once both asset loads finish; StartTheGame waits on it.
	/// </summary>
	public bool levelFinishedLoading;

	public bool ignoreInput;

	public bool nurseCount;

	public bool levelIsQuittable;

	public bool levelIsRestartable;

	public bool levelIsSkippable;

	public bool showAbsoluteOffsets;

	public bool skippedLastSkippableCutscene;

	public bool windowDancing;

	public bool windowDanceEventCalled;

	/// <summary>
	/// One row's repeating oneshot. tick and delay are in beats; next is the cue beat within the
	/// coming bar; killAt is the bar-relative beat where cues stop (MaxValue when unset); beep adds
	/// get, set and go cues.
	/// </summary>
	private class OneshotLoop
	{
		public float tick;
		public float delay;
		public float next;
		public float killAt = float.MaxValue;
		public bool beep;
	}

	/// <summary>
	/// Keyed by row id, so a row has at most one oneshot loop and registering again replaces it.
	/// </summary>
	private readonly Dictionary<int, OneshotLoop> oneshotLoops = new Dictionary<int, OneshotLoop>();

	/// <summary>
	/// A classic beat repeated every cycleFreq bars; bars counts the bars seen while its alarm was
	/// on.
	/// </summary>
	private class ClassicLoop
	{
		public int rowID;
		public float startBeat;
		public float tick;
		public int cycleFreq;
		public SwingBeatType beatType;
		public float customSwing;
		public int bars;
	}

	/// <summary>
	/// Keyed by classic beat id; the matching entry in beatAlarm turns each loop on or off.
	/// </summary>
	private readonly Dictionary<int, ClassicLoop> classicLoops = new Dictionary<int, ClassicLoop>();

	/// <summary>
	/// The last reported low-health state, so enter and exit callbacks fire only on a change.
	/// </summary>
	private bool lowHealth;

	public static float GetHitMargin(RDPlayer player)
	{
		// Falls back to a multiplier of 1 when there is no game scene or no level.
		return GC.GAME_MARGIN_HIT * (instance?.currentLevel?.hitMarginMultiplier ?? 1f);
	}

	private new void Awake()
	{
		_instance = this;
	}

	private new void Start()
	{
		base.Start();
		pauseMenu.Initialize();
		for (int i = 0; i < rooms.Length; i++)
		{
			rooms[i].Setup(i, true);
		}
		Vfx.LoadGameEffects();
		// Runs as a coroutine so asset loading can span several frames.
		StartCoroutine(LoadLevel());
	}

	/// <summary>
	/// Reads the level from its source unless one was given, loads its assets and starts it.
	/// </summary>
	private IEnumerator LoadLevel()
	{
		if (currentLevel == null)
		{
			// The identifier is the file path for external levels and the internal name otherwise.
			levelIdentifier = levelToLoadSource == LevelSource.ExternalPath ? currentLevelPath : internalIdentifier;
			// An unreadable source becomes an empty string; if that gives no level class, the
			// coroutine stops and the game does not start.
			currentLevel = LevelBase.InstantiateLevelClass(ReadLevelText() ?? "");
			if (currentLevel == null)
			{
				yield break;
			}
		}
		// The editor's stand-in for a level it could not read has no data to load.
		if (!currentLevel.loadingSuccessful)
		{
			yield break;
		}
		// One row per row in the level data, or none without data; entities come later through
		// MakeRow.
		rows = new Row[currentLevel.data?.rows.Count ?? 0];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new Row(i);
		}
		rowsHitOffsets = new List<HitInfo>[0];
		if (currentLevel.data?.usesWindowDance == true)
		{
			// With window movement the level's windows are the operating system's own; without it they are drawn in the game's screen.
			if (RDC.windowMovement != WindowMovement.None)
			{
				GameObject holder = windowChoreographer.gameObject;
				// Removed at once rather than at frame end, so only the new choreographer is on
				// the holder when Setup runs.
				DestroyImmediate(windowChoreographer);
				windowChoreographer = holder.AddComponent<RealWindowChoreographer>();
			}
			// The simulated window view is shown only when windows are drawn inside the game.
			simulateWD.gameObject.SetActive(!(windowChoreographer is RealWindowChoreographer));
			windowChoreographer.Setup(currentLevel.data.windowCount);
			windowDancing = true;
		}
		else
		{
			// Without window dance the choreographer is destroyed and the field set to null, so
			// code using it must check for null.
			Destroy(windowChoreographer.gameObject);
			windowChoreographer = null;
		}
		// Custom assets load before big assets, each awaited in turn.
		yield return currentLevel.LoadCustomAssets();
		yield return currentLevel.LoadBigAssets();
		levelFinishedLoading = true;
		// Outside the editor, the checkpoint becomes the scrub target and is cleared: checkpoint
		// 17 gives barToScrubTo 17 and scrubbing, while a plain start gives 0 and none.
		if (editor == null)
		{
			(barToScrubTo, checkpointBarToStartAt) = (checkpointBarToStartAt, 0);
			conductor.isScrubbing = barToScrubTo > 1;
			yield return StartTheGame(levelSpeed, "");
		}
		else
		{
			// In the editor, loading ends with only the play button refreshed; StartTheGame is not
			// called here.
			editor.UpdateUI_PlayPauseButton();
		}
	}

	private static string ReadLevelText()
	{
		switch (levelToLoadSource)
		{
			case LevelSource.ExternalPath:
				// A zipped package is unpacked first and the path replaced by what the unzip
				// returns, so later reads of currentLevelPath see that file.
				if (currentLevelPath.EndsWith("." + GC.RDZipFileExtension))
				{
					currentLevelPath = LevelValidation.UnzipLevelPackage(currentLevelPath);
				}
				// A missing file gives null, which LoadLevel turns into an empty string.
				return File.Exists(currentLevelPath) ? File.ReadAllText(currentLevelPath) : null;
			case LevelSource.CutscenesPath:
				// Null when no such resource exists, as in the default case.
				return Resources.Load<TextAsset>(PathForCutscene(internalIdentifier))?.text;
			default:
				return Resources.Load<TextAsset>("InternalLevels/" + internalIdentifier)?.text;
		}
	}

	private new void Update()
	{
		base.Update();
		UpdateFingers();
		// Until StartTheGame sets started, only fingers are tracked; pausing and level updates
		// wait.
		if (!started)
		{
			return;
		}
		if (RDInput.cancelPress)
		{
			TogglePauseGame();
		}
		if (debugSettings.Debug && Input.GetKeyDown(KeyCode.RightControl))
		{
			debugSettings.Auto = !debugSettings.Auto;
			Debug.Log("Auto " + debugSettings.Auto);
		}
		if (!paused)
		{
			currentLevel.Update();
			// While paused the level does not update. A failed boss level restarts from the
			// beginning on any press, but only while the status sign shows the boss-fail restart
			// text.
			if (currentLevel.failedLevel && RDInput.anyPlayerPress && statusText.text.text == RDString.Get("status.bossFailRestart"))
			{
				Restart(false);
			}
		}
	}

	// Each side of the screen keeps the finger of the touch that began on it until that finger lifts (-1 when none);
	// in one-player mode both keep the first touch.
	private void UpdateFingers()
	{
		Touch[] touches = Input.touches;
		if (!GC.twoPlayerMode)
		{
			leftFinger = rightFinger = touches.Length > 0 ? touches[0].fingerId : -1;
			return;
		}
		leftFinger = SideFinger(leftFinger, touches, true);
		rightFinger = SideFinger(rightFinger, touches, false);
	}

	private static int SideFinger(int finger, Touch[] touches, bool left)
	{
		// A finger still touching keeps its side, wherever it has moved.
		foreach (Touch touch in touches)
		{
			if (touch.fingerId == finger)
			{
				return finger;
			}
		}
		foreach (Touch touch in touches)
		{
			// Otherwise the side takes the first touch that began on its half; a touch exactly on
			// the middle counts as right.
			if (touch.phase == TouchPhase.Began && touch.position.x < Screen.width / 2f == left)
			{
				return touch.fingerId;
			}
		}
		// With neither, the side is freed.
		return -1;
	}

	public override void OnPreBar()
	{
		// Base preactions run before the level's own, each bar.
		currentLevel.basePreactions();
		currentLevel.preactions();
	}

	public override void OnNewBar()
	{
		base.OnNewBar();
		// While the conductor holds the bar, the level's actions are skipped, but looping beats
		// still play.
		if (!conductor.barHeld)
		{
			currentLevel.baseActions();
			currentLevel.actions();
		}
		// Oneshot loops are queued before classic loops each bar.
		PlayOneshotLoops();
		PlayClassicLoops();
	}

	/// <summary>
	/// A classic beat with its alarm on plays in every cycleFreq-th bar.
	/// </summary>
	private void PlayClassicLoops()
	{
		foreach (var (id, loop) in classicLoops)
		{
			// The count runs only while the alarm is on, so && leaves it paused otherwise; it
			// starts at 0, so cycleFreq 2 plays in the 1st, 3rd and 5th counted bars.
			if (beatAlarm[id] && loop.bars++ % loop.cycleFreq == 0)
			{
				AddBeat(loop.rowID, loop.startBeat, loop.tick, loop.beatType, loop.customSwing);
			}
		}
	}

	/// <summary>
	/// Each looping oneshot cues again as its last one lands (tick plus delay later); a kill beat ends the loop in its bar.
	/// </summary>
	private void PlayOneshotLoops()
	{
		// The bar length in beats bounds which cues fall in this bar.
		int length = conductor.crotchetsPerBar;
		// Iterates a copy because loops with a kill beat are removed during the pass.
		foreach (var (rowID, loop) in new Dictionary<int, OneshotLoop>(oneshotLoops))
		{
			float start = loop.next;
			// Cues repeat every tick plus delay; next 0, tick 1 and delay 0.5 in a 4-beat bar cue
			// at 0, 1.5 and 3, and 4.5 is past the bar.
			for (; start < length && start < loop.killAt; start += loop.tick + loop.delay)
			{
				currentLevel.AddBeatOneshot(rowID, start, loop.tick, OneshotPulseType.Wave, "", loop.delay);
				if (loop.beep)
				{
					float period = conductor.crotchet * loop.tick;
					// Beep cues come at the cue, halfway through the tick, and at the hit, each
					// passed the tick scaled by the conductor's crotchet.
					scrExecuteOnCertainBeat.Add(() => currentLevel.BeepGet(period), start, null, false, true);
					scrExecuteOnCertainBeat.Add(() => currentLevel.BeepSet(period), start + loop.tick / 2f, null, false, true);
					scrExecuteOnCertainBeat.Add(() => currentLevel.BeepGo(period), start + loop.tick + loop.delay, null, false, true);
				}
			}
			// The overshoot carries into the next bar: 4.5 minus 4 leaves next at 0.5.
			loop.next = start - length;
			// Once a kill beat is set, the loop is dropped after this bar.
			if (loop.killAt != float.MaxValue)
			{
				oneshotLoops.Remove(rowID);
			}
		}
	}

	/// <summary>
	/// Waits for the level to load, then starts the conductor: bar 1 begins half a second later.
	/// </summary>
	public IEnumerator StartTheGame(float speed, string status)
	{
		while (!levelFinishedLoading)
		{
			// Polls once per frame until LoadLevel marks loading done, so callers may start it
			// before then.
			yield return null;
		}
		Debug.Log(FormattableString.Invariant($"Starting {levelIdentifier} at speed {speed}"));
		p1HitTimes.Clear();
		p2HitTimes.Clear();
		// The speed becomes the global time scale, which TogglePauseGame restores from
		// conductor.speed on resume.
		Time.timeScale = speed;
		started = playing = true;
		if (editor != null)
		{
			editor.UpdateUI_PlayPauseButton();
		}
		currentLevel.OnLevelStartedBase();
		conductor.StartConductor(speed, 0.5f);
	}

	public void MakeRow(RowType rowType, int row, float rowLength, Character character, RDPlayer player = RDPlayer.P1, RDPlayer player2 = RDPlayer.P1, int rowToMimic = -1, bool mimicsRow = false, int room = 0, bool start = true, SoundData sound = null, string customCharacterName = null, bool flag = false)
	{
		if (row >= rows.Length)
		{
			// Grows rows to fit the id and fills any gap below it with new rows, so ids need not
			// come in order.
			Array.Resize(ref rows, row + 1);
		}
		for (int i = 0; i < row; i++)
		{
			rows[i] ??= new Row(i);
		}
		// An existing row at the id is reused and reconfigured, not replaced.
		Row r = rows[row] ??= new Row(row);
		r.rowType = rowType;
		r.tick = rowLength;
		r.room = room;
		// Current and pending players are set alike, so the row starts with no player change
		// waiting.
		r.singleplayer = r.singleplayerToChangeInto = player;
		r.multiplayer = r.multiplayerToChangeInto = player2;
		if (sound != null)
		{
			r.SetPulseSounds(sound);
		}
		r.ent = RowEntity.Create(r, character);
		if (character == Character.Custom && customCharacterName != null)
		{
			r.ent.ChangeCharacterCustom(customCharacterName, false);
		}
		// Rows made after the game has started are presented at once.
		if (started)
		{
			r.ent.Present(start);
		}
		// Mimicking needs both the flag and a non-negative source row.
		if (mimicsRow && rowToMimic >= 0)
		{
			currentLevel.SetShadowRow(row, rowToMimic);
		}
		// Rebuilt on every call, which clears the hit offsets recorded so far for all rows.
		rowsHitOffsets = new List<HitInfo>[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			rowsHitOffsets[i] = new List<HitInfo>();
		}
	}

	/// <summary>
	/// Removes the row's beats and, after time seconds, its objects.
	/// </summary>
	public void DeleteRow(int row, float time = 0f, bool effects = true, bool flag = false)
	{
		// FindAll collects the matches first, so removing from beats inside ForEach does not
		// disturb the search.
		beats.FindAll(b => b.rowID == row).ForEach(b => { beats.Remove(b); Destroy(b.gameObject); });
		// time delays only the entity's destruction; the beats go at once, and the row slot stays
		// with a null ent.
		Destroy(rows[row].ent.gameObject, time);
		rows[row].ent = null;
		rowSortOrder.Remove(row);
		Debug.Log($"Row {row} deleted");
	}

	public void RepositionRowsAndStrips(bool instant = true)
	{
		foreach (RDRoom room in rooms)
		{
			room.RepositionRowsAndStrips(instant);
		}
	}

	public void ReviveDeadRows()
	{
		foreach (Row row in rows)
		{
			// Only rows whose heart is cracked are touched: misses go to zero and the heart is
			// reset.
			if (row?.ent != null && row.ent.heart.cracked)
			{
				row.ent.rowMisses = 0;
				row.ent.heart.Reset();
				Debug.Log($"Row {row.id} revived");
			}
		}
	}

	public void ChangeRowPlayers(bool onePlayerMode, RDPlayer[] players, float beat, int flag, bool flashingOnBeat, bool warningFlashes, Character[] cpuMarkers)
	{
		// Both overloads forward to ChangeRowPlayersImmediately; the second takes its beat and
		// flag arguments in another order.
		ChangeRowPlayersImmediately(onePlayerMode, players, beat, flag, flashingOnBeat, warningFlashes, cpuMarkers);
	}

	public void ChangeRowPlayers(bool onePlayerMode, RDPlayer[] players, bool flag, int flag2, bool flashingOnBeat, float beat, bool warningFlashes, Character[] cpuMarkers)
	{
		ChangeRowPlayersImmediately(onePlayerMode, players, beat, flag2, flashingOnBeat, warningFlashes, cpuMarkers);
	}

	public void ChangeRowPlayersImmediately(bool onePlayerMode, RDPlayer[] players, float beat, int flag, bool flashingOnBeat, bool warningFlashes, Character[] cpuMarkers)
	{
		// Players entry i belongs to row i; the loop stops at the shorter of the two arrays.
		for (int i = 0; i < rows.Length && i < players.Length; i++)
		{
			Row row = rows[i];
			if (row?.ent == null || players[i] == RDPlayer.NoChange)
			{
				continue;
			}
			// Only the pending player for the given mode changes, and RefreshRowPlayersScrub
			// applies it.
			if (onePlayerMode)
			{
				row.singleplayerToChangeInto = players[i];
			}
			else
			{
				row.multiplayerToChangeInto = players[i];
			}
			// CPU markers are optional and may be shorter than players.
			if (cpuMarkers != null && i < cpuMarkers.Length)
			{
				row.cpuCharacterToChangeInto = cpuMarkers[i];
			}
			row.RefreshRowPlayersScrub();
			Debug.Log($"Row {i} is played by {row.GetCurrentPlayer()}");
		}
	}

	public void EnsureSwitchPlayersState()
	{
		foreach (Row row in rows)
		{
			row?.RefreshRowPlayersScrub();
		}
	}

	public void OnChangedPlayerMode()
	{
		RepositionRowsAndStrips();
		Debug.Log("Two-player mode " + (GC.twoPlayerMode ? "on" : "off"));
	}

	public void AddBeat(int rowID, float startBeat, float tick = 999f, SwingBeatType beatType = SwingBeatType.Normal, float customSwing = 0f, float holdTime = 0f, int length = 7, SoundData sound = null)
	{
		Row row = rows[rowID];
		// 999 stands for no tick given, meaning the row's own tick.
		if (tick == 999f)
		{
			tick = row.tick;
		}
		string skips = Row.StringFromShowBeats(row.show);
		row.PlayPulses(startBeat, tick, length, sound);
		// onBar is true when the next bar start equals the one refreshed only on bars; the bar
		// number and song times then use the bar-updated values.
		bool onBar = conductor.startOfNextBar == conductor.startOfNextBarRefreshOnlyOnBar;
		// Input falls on the last of length pulses, so startBeat 2, tick 0.5 and length 7 give
		// beat 5, and holdTime adds to that for release. Labels count beats from 1 and show the
		// skip pattern when it has an x.
		NewBeat<Beat>(rowID, FormattableString.Invariant($"bar {(onBar ? conductor.barNumberUpdateOnBar : conductor.barNumber)} beat {startBeat + 1f:0.##}{(skips.Contains('x') ? " (" + skips + ")" : "")}"), conductor.SongTime(startBeat + tick * (length - 1), onBar), conductor.SongTime(startBeat + tick * (length - 1) + holdTime, onBar));
	}

	private T NewBeat<T>(int rowID, string label, double inputTime, double releaseTime) where T : Beat
	{
		T beat = new GameObject("Beat").AddComponent<T>();
		beat.rowID = rowID;
		beat.label = label;
		beat.inputTime = inputTime;
		beat.releaseTime = releaseTime;
		// A release later than the input marks the beat as held; equal times make a plain press.
		beat.hasHeldPulses = releaseTime > inputTime;
		beat.RefreshMistakeWeight();
		beats.Add(beat);
		return beat;
	}

	public void AddBeatHold(int rowID, float startBeat, float tick, float hold, int length, SoundData sound)
	{
		AddBeat(rowID, startBeat, tick, SwingBeatType.Normal, 0f, hold, length, sound);
	}

	public Beat AddBeatFreeFlex(int rowID, int[] pulseIndexes, float[] beats, float[] releaseBeats)
	{
		// Scans until the list ends or an index is negative; only index 7 makes a beat, timed from
		// the next bar's start plus its beat and release beat.
		for (int i = 0; i < pulseIndexes.Length && pulseIndexes[i] >= 0; i++)
		{
			if (pulseIndexes[i] == 7)
			{
				Beat beat = NewBeat<Beat>(rowID, FormattableString.Invariant($"free-time bar {conductor.barNumber} pulse 7"), conductor.startOfNextBar + beats[i], conductor.startOfNextBar + releaseBeats[i]);
				beat.marginMultiplier = GC.GAME_MARGIN_FREETIMEBEAT_MULTIPLIER;
				return beat;
			}
		}
		// Null when no scanned pulse has index 7.
		return null;
	}

	public BeatOneshot AddBeatOneshot(int rowID, float startBeat, float tick, OneshotPulseType pulseType, string customHitSound, float delay, float delayBeatOffset, float visualFreezeBeatOverride, int subdivCount, int subdivIndex, bool isBurnshot, float holdDuration, float holdCueOffset)
	{
		// The hit falls at startBeat plus offset, tick and delay, so 1 + 0 + 1 + 0.5 gives beat
		// 2.5, labelled beat 3.5.
		float hit = startBeat + delayBeatOffset + tick + delay;
		// Burnshot takes precedence; otherwise a positive delay makes a freezeshot.
		string kind = isBurnshot ? "burnshot" : delay > 0f ? "freezeshot" : "oneshot";
		// Subdivision index 1 of 3 is labelled 2/3; a single shot gets no subdivision label.
		string subdiv = subdivCount > 1 ? $" {subdivIndex + 1}/{subdivCount}" : "";
		return NewBeat<BeatOneshot>(rowID, FormattableString.Invariant($"{kind}{subdiv} bar {conductor.barNumberUpdateOnBar} beat {hit + 1f:0.##}"), conductor.SongTime(hit, true), conductor.SongTime(hit + holdDuration, true));
	}

	public void OnBeat(int id, bool flag = false, SoundData sound = null)
	{
		// Precondition: id lies within beatAlarm, which only OnBeatClassic grows; OffBeat shares
		// this.
		beatAlarm[id] = true;
	}

	public void OffBeat(int id)
	{
		beatAlarm[id] = false;
	}

	/// <summary>
	/// Sets classic beat id to play on the row from the next bar to start, its alarm on; offOtherBeats turns the row's other ids off.
	/// </summary>
	public void OnBeatClassic(int id, int rowID, float startBeat, float tick, int cycleFreq, SwingBeatType beatType, bool offOtherBeats, float customSwing = 0f)
	{
		if (beatAlarm.Length <= id)
		{
			Array.Resize(ref beatAlarm, id + 1);
		}
		// The row's other ids are switched off but stay registered, so OnBeat can turn them on
		// again.
		foreach (var (other, loop) in classicLoops)
		{
			if (offOtherBeats && loop.rowID == rowID)
			{
				beatAlarm[other] = false;
			}
		}
		// A cycleFreq below 1 becomes 1, playing every bar and avoiding a modulo by zero;
		// registering an id again restarts its bar count.
		classicLoops[id] = new ClassicLoop { rowID = rowID, startBeat = startBeat, tick = tick, cycleFreq = Math.Max(cycleFreq, 1), beatType = beatType, customSwing = customSwing };
		beatAlarm[id] = true;
	}

	public void OnBeatOneshotAndBeep(int id, int rowID, float startBeat, float tick, float delay, bool flag, bool flag2)
	{
		// Replaces any loop on the row; the first cue is at startBeat in the next bar processed.
		oneshotLoops[rowID] = new OneshotLoop { tick = tick, delay = delay, next = startBeat, beep = flag };
	}

	public void ChangeLoopOneshotSimple(int rowID, float delay, float tick, bool flag = false, bool flag2 = true)
	{
		// The new loop starts with next at 0, the start of the following bar, and has no kill
		// beat.
		oneshotLoops[rowID] = new OneshotLoop { tick = tick, delay = delay, beep = flag };
	}

	public void KillOneshot(int rowID, float beat)
	{
		// No effect on a row without a loop; the kill beat is compared with cue beats in the next
		// bar processed.
		if (oneshotLoops.TryGetValue(rowID, out OneshotLoop loop))
		{
			loop.killAt = beat;
		}
	}

	/// <summary>
	/// Turns every classic beat's alarm off and removes all beats, as if they were never placed.
	/// </summary>
	public void StopBeats(bool flag = false)
	{
		// Classic loops stay registered with their alarms off, so OnBeat can resume them; oneshot
		// loops are not touched here.
		Array.Clear(beatAlarm);
		beats.ForEach(b => Destroy(b.gameObject));
		beats.Clear();
	}

	public string GetPlayerHandPopSound(bool hand1)
	{
		return hand1 ? GC.PopSound : GC.PopSound2;
	}

	public scrHandController GetHandControllerFromInt(int room)
	{
		// Rooms 0 to 3 map to their own controllers; any other value, including -1, gets the
		// on-top one.
		return room switch
		{
			0 => handController0,
			1 => handController1,
			2 => handController2,
			3 => handController3,
			_ => handControllerOnTop
		};
	}

	public HandUpdateType GetP1HandUpdateType(bool isShort)
	{
		// Asks room 0's controller which side player 1's hand is on, then picks the short or full
		// variant for that side; the player 2 version works the same way.
		bool left = handController0.DoesEnumTargetLeftHand(Hand.Player1);
		return left ? (isShort ? HandUpdateType.LeftHandShort : HandUpdateType.LeftHand) : (isShort ? HandUpdateType.RightHandShort : HandUpdateType.RightHand);
	}

	public HandUpdateType GetP2HandUpdateType(bool isShort)
	{
		bool left = handController0.DoesEnumTargetLeftHand(Hand.Player2);
		return left ? (isShort ? HandUpdateType.LeftHandShort : HandUpdateType.LeftHand) : (isShort ? HandUpdateType.RightHandShort : HandUpdateType.RightHand);
	}

	public void OnMistakeOrHeal(float offset, float weight, RowEntity mistakeEntity = null, bool recordMistake = false, RDPlayer playerID = RDPlayer.P1)
	{
		if (recordMistake)
		{
			mistakesManager.AddMistake(playerID, offset, weight);
		}
		// A negative weight heals by its size; zero or more cracks further and tells the level of
		// a mistake.
		if (weight < 0f)
		{
			mistakeEntity?.Heal(-weight);
		}
		else
		{
			mistakeEntity?.CrackAdvance(weight);
			currentLevel.OnMistake(mistakeEntity);
		}
		bool useMistakes = hpController.player1HP.useMistakes;
		// Low-health and fail checks apply only to boss levels not yet failed, and only when there
		// is a row or mistakes are counted.
		if (currentLevel.levelType != LevelType.Boss || currentLevel.failedLevel || mistakeEntity == null && !useMistakes)
		{
			return;
		}
		// Misses come from the mistakes manager when HP counts mistakes, otherwise from the row.
		float misses = useMistakes ? mistakesManager.mistakes : mistakeEntity.rowMisses;
		// Low health is one miss short of cracking: with 5 misses to crack, 4 misses enter it.
		bool low = misses + 1f >= currentLevel.missesToCrackHeart;
		if (low != lowHealth)
		{
			lowHealth = low;
			Debug.Log(FormattableString.Invariant($"Low health {(low ? "entered" : "left")} at {misses} misses"));
			if (low)
			{
				currentLevel.OnEnterLowHealth();
			}
			else
			{
				currentLevel.OnExitLowHealth();
			}
		}
		// The level fails only through a row whose heart has cracked, unless it turns boss failing
		// off.
		if (!currentLevel.noBossFail && mistakeEntity != null && mistakeEntity.heart.cracked)
		{
			FailLevel(mistakeEntity);
		}
	}

	public void FlashBorderFeedback(bool heal)
	{
		if (heal && currentLevel.noHitFlashBorder)
		{
			return;
		}
		// Green for a heal and red for a mistake, fading to clear over half a second; heals flash
		// nothing when the level turns hit border flashes off.
		flashBorderColor = heal ? new Color(0f, 1f, 0f) : Color.red;
		DOTween.To(() => flashBorderColor, c => flashBorderColor = c, Color.clear, 0.5f);
	}

	public void AddLevelDeath()
	{
		lastBarDiedAt = conductor.barNumberUpdateOnBar;
		// Deaths are counted per level class and bar in a static table across scenes, so a second
		// death at bar 12 makes that entry 2.
		if (!RDStartup.levelDeathsAtBars.TryGetValue(currentLevel.GetType(), out Dictionary<int, int> deaths))
		{
			RDStartup.levelDeathsAtBars[currentLevel.GetType()] = deaths = new Dictionary<int, int>();
		}
		deaths[lastBarDiedAt] = deaths.GetValueOrDefault(lastBarDiedAt) + 1;
	}

	public void FailLevel(RowEntity ent)
	{
		// A level fails only once.
		if (currentLevel.failedLevel)
		{
			return;
		}
		Debug.Log($"Level failed at bar {conductor.barNumberUpdateOnBar}");
		AddLevelDeath();
		// When the level's own FailLevel returns true, failedLevel is not set and the beats keep
		// going.
		if (currentLevel.FailLevel(ent))
		{
			return;
		}
		currentLevel.failedLevel = true;
		FailLevelLite();
	}

	public void FailLevelLite()
	{
		StopBeats();
		// Beats and alarms are cleared and oneshot loops dropped, while classic loops stay
		// registered.
		oneshotLoops.Clear();
	}

	public void WinLevel()
	{
		// Only playing is cleared; started stays true, so Update keeps running the level.
		playing = false;
		if (editor != null)
		{
			editor.UpdateUI_PlayPauseButton();
		}
	}

	public void SkipLevel()
	{
		Debug.Log($"Level skipped at bar {conductor.barNumberUpdateOnBar}");
		GoToLevelSelect();
	}

	/// <summary>
	/// checkpointBarsDesc is searched in order, so its descending order makes the first match the
	/// latest bar passed; with none before the current bar, Array.Find gives 0. The reloaded scene
	/// picks this up in LoadLevel.
	/// </summary>
	public void Restart(bool fromCheckpoint)
	{
		// From a checkpoint, the level starts again at the latest checkpoint bar passed.
		checkpointBarToStartAt = fromCheckpoint ? Array.Find(currentLevel.checkpointBarsDesc, bar => bar < conductor.barNumber) : 0;
		GoToScene(Scenes.scnGame);
	}

	public void Quit()
	{
		// In the editor, leaving asks about unsaved changes first, as the pause menu's other exits do.
		if (editor != null)
		{
			pauseMenu.Hide();
			editor.CheckIfNeedsToSaveFile(() => editor.DoSceneChange(GoToLevelSelect));
			return;
		}
		GoToLevelSelect();
	}

	public void TogglePauseGame()
	{
		// Blocking stops only pausing, so a paused game can always be resumed.
		if (pauseBlocked && !paused)
		{
			return;
		}
		paused = !paused;
		audioPaused = paused;
		// Resuming restores conductor.speed as the time scale.
		Time.timeScale = paused ? 0f : conductor.speed;
		// The current and previous songs are both paused or resumed; either may be null.
		foreach (AudioSource song in new[] { conductor.currentSong, conductor.previousSong })
		{
			if (song == null)
			{
				continue;
			}
			if (paused)
			{
				song.Pause();
			}
			else
			{
				song.UnPause();
			}
		}
		if (paused)
		{
			// Dog mode decides which mode the pause menu opens on.
			pauseMenu.dogMode = currentLevel != null && currentLevel.dogMode;
			pauseMenu.firstModeName = pauseMenu.dogMode ? PauseModeName.DogMode : PauseModeName.Game;
			pauseMenu.Show();
		}
		else
		{
			pauseMenu.Hide();
		}
	}

	public void SetGameState(GameState state, float delay)
	{
		// false keeps the delay on the time scale, so while paused the state change waits.
		DOVirtual.DelayedCall(delay, () => gameState = state, false);
	}

	public void SetSlowdown(float multiplier)
	{
		oneshotSlowdownMultiplier = multiplier;
	}

	public void SetVisualSpeed(float speed)
	{
		visualSpeed = speed;
	}

	/// <summary>
	/// Puts the top camera, with the top objects that ride with it, over a room's place in world space (rooms lie
	/// RoomsXOffset apart on X); the top layer (-1) has room 0's place, as its backgrounds do.
	/// </summary>
	public void MoveWorldSpaceToRoom(int room)
	{
		Transform hud = Vfx.hudCamera.transform;
		// Only x changes: half of RDWidth plus one RoomsXOffset per room, with negative rooms
		// treated as 0.
		hud.localPosition = new Vector3(Vfx.RDWidth * 0.5f + RDRoom.RoomsXOffset * Math.Max(room, 0), hud.localPosition.y, hud.localPosition.z);
		// Top objects copy the camera's local position so they stay aligned with it.
		Vfx.topObjects.localPosition = hud.localPosition;
	}
}
