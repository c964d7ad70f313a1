using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.UI;

public class scnGame : scnBase
{
	public class HitInfo
	{
		public OffsetType offsetType;
	}

	public new static scnGame instance => scnBase.instance as scnGame;

	public static string currentLevelPath;

	public static string internalIdentifier;

	public static LevelSource levelToLoadSource;

	public static float levelSpeed = 1f;

	public static bool attemptToLoadTutorial;

	public static bool forceNextTimeStartImmediately;

	public static bool pauseBlocked;

	public static int lastBarDiedAt;

	public static DefibMode p1DefibMode;

	public static DefibMode p2DefibMode;

	public static List<float> p1HitTimes = new List<float>();

	public static List<float> p2HitTimes = new List<float>();

	public LevelBase currentLevel;

	public string levelIdentifier;

	public Row[] rows;

	public RDRoom[] rooms;

	public List<Beat> beats = new List<Beat>();

	public bool[] beatAlarm;

	public List<HitInfo> allHitOffsets = new List<HitInfo>();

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

	public int barToScrubTo;

	public int leftFinger = -1;

	public int rightFinger = -1;

	public float visualSpeed = 1f;

	public float oneshotSlowdownMultiplier = 1f;

	public float syncHitRemainingTime;

	public bool paused;

	public bool playing;

	public bool started;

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

	public static float GetHitMargin(RDPlayer player)
	{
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
		StartCoroutine(LoadLevel());
	}

	/// <summary>
	/// Reads the level from its source unless one was given, loads its assets and starts it.
	/// </summary>
	private IEnumerator LoadLevel()
	{
		if (currentLevel == null)
		{
			levelIdentifier = levelToLoadSource == LevelSource.ExternalPath ? currentLevelPath : internalIdentifier;
			currentLevel = LevelBase.InstantiateLevelClass(ReadLevelText() ?? "");
			if (currentLevel == null)
			{
				yield break;
			}
		}
		rows = new Row[currentLevel.data?.rows.Count ?? 0];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new Row(i);
		}
		rowsHitOffsets = new List<HitInfo>[0];
		if (currentLevel.data?.usesWindowDance == true)
		{
			windowChoreographer.Setup(currentLevel.data.windowCount);
			windowDancing = true;
		}
		else
		{
			Destroy(windowChoreographer.gameObject);
			windowChoreographer = null;
		}
		yield return currentLevel.LoadCustomAssets();
		yield return currentLevel.LoadBigAssets();
		levelFinishedLoading = true;
		if (editor == null)
		{
			yield return StartTheGame(levelSpeed, "");
		}
	}

	private static string ReadLevelText()
	{
		switch (levelToLoadSource)
		{
			case LevelSource.ExternalPath:
				return File.Exists(currentLevelPath) ? File.ReadAllText(currentLevelPath) : null;
			case LevelSource.CutscenesPath:
				return Resources.Load<TextAsset>(PathForCutscene(internalIdentifier))?.text;
			default:
				return Resources.Load<TextAsset>("InternalLevels/" + internalIdentifier)?.text;
		}
	}

	private new void Update()
	{
		base.Update();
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
		}
	}

	public override void OnPreBar()
	{
		currentLevel.basePreactions();
		currentLevel.preactions();
	}

	public override void OnNewBar()
	{
		base.OnNewBar();
		currentLevel.baseActions();
		currentLevel.actions();
	}

	/// <summary>
	/// Waits for the level to load, then starts the conductor: bar 1 begins half a second later.
	/// </summary>
	public IEnumerator StartTheGame(float speed, string status)
	{
		while (!levelFinishedLoading)
		{
			yield return null;
		}
		Debug.Log(FormattableString.Invariant($"Starting {levelIdentifier} at speed {speed}"));
		p1HitTimes.Clear();
		p2HitTimes.Clear();
		Time.timeScale = speed;
		started = playing = true;
		currentLevel.OnLevelStartedBase();
		conductor.StartConductor(speed, 0.5f);
	}

	public void MakeRow(RowType rowType, int row, float rowLength, Character character, RDPlayer player = RDPlayer.P1, RDPlayer player2 = RDPlayer.P1, int rowToMimic = -1, bool mimicsRow = false, int room = 0, bool start = true, SoundData sound = null, string customCharacterName = null, bool flag = false)
	{
		if (row >= rows.Length)
		{
			Array.Resize(ref rows, row + 1);
		}
		Row r = rows[row] ??= new Row(row);
		r.rowType = rowType;
		r.room = room;
		r.singleplayer = r.singleplayerToChangeInto = player;
		r.multiplayer = r.multiplayerToChangeInto = player2;
		if (sound != null)
		{
			r.SetPulseSounds(sound);
		}
		r.ent = RowEntity.Create(r, character);
		if (mimicsRow && rowToMimic >= 0)
		{
			currentLevel.SetShadowRow(row, rowToMimic);
		}
		rowsHitOffsets = new List<HitInfo>[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			rowsHitOffsets[i] = new List<HitInfo>();
		}
	}

	public void DeleteRow(int row, float time = 0f, bool effects = true, bool flag = false)
	{
		throw new NotImplementedException("gap");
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
		throw new NotImplementedException("gap");
	}

	public void ChangeRowPlayers(bool onePlayerMode, RDPlayer[] players, float beat, int flag, bool flashingOnBeat, bool warningFlashes, Character[] cpuMarkers)
	{
		ChangeRowPlayersImmediately(onePlayerMode, players, beat, flag, flashingOnBeat, warningFlashes, cpuMarkers);
	}

	public void ChangeRowPlayers(bool onePlayerMode, RDPlayer[] players, bool flag, int flag2, bool flashingOnBeat, float beat, bool warningFlashes, Character[] cpuMarkers)
	{
		ChangeRowPlayersImmediately(onePlayerMode, players, beat, flag2, flashingOnBeat, warningFlashes, cpuMarkers);
	}

	public void ChangeRowPlayersImmediately(bool onePlayerMode, RDPlayer[] players, float beat, int flag, bool flashingOnBeat, bool warningFlashes, Character[] cpuMarkers)
	{
		for (int i = 0; i < rows.Length && i < players.Length; i++)
		{
			Row row = rows[i];
			if (row?.ent == null || players[i] == RDPlayer.NoChange)
			{
				continue;
			}
			if (onePlayerMode)
			{
				row.singleplayerToChangeInto = players[i];
			}
			else
			{
				row.multiplayerToChangeInto = players[i];
			}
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
		throw new NotImplementedException("gap");
	}

	public void OnChangedPlayerMode()
	{
		throw new NotImplementedException("gap");
	}

	public void AddBeat(int rowID, float startBeat, float tick = 999f, SwingBeatType beatType = SwingBeatType.Normal, float customSwing = 0f, float holdTime = 0f, int length = 7, SoundData sound = null)
	{
		Row row = rows[rowID];
		if (tick == 999f)
		{
			tick = row.tick;
		}
		string skips = Row.StringFromShowBeats(row.show);
		row.PlayPulses(startBeat, tick, length, sound);
		NewBeat<Beat>(rowID, FormattableString.Invariant($"bar {conductor.barNumberUpdateOnBar} beat {startBeat + 1f:0.##}{(skips.Contains('x') ? " (" + skips + ")" : "")}"), conductor.SongTime(startBeat + tick * (length - 1), true), conductor.SongTime(startBeat + tick * (length - 1) + holdTime, true));
	}

	private T NewBeat<T>(int rowID, string label, double inputTime, double releaseTime) where T : Beat
	{
		T beat = new GameObject("Beat").AddComponent<T>();
		beat.rowID = rowID;
		beat.label = label;
		beat.inputTime = inputTime;
		beat.releaseTime = releaseTime;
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
		for (int i = 0; i < pulseIndexes.Length && pulseIndexes[i] >= 0; i++)
		{
			if (pulseIndexes[i] == 7)
			{
				Beat beat = NewBeat<Beat>(rowID, FormattableString.Invariant($"free-time bar {conductor.barNumber} pulse 7"), conductor.startOfNextBar + beats[i], conductor.startOfNextBar + releaseBeats[i]);
				beat.marginMultiplier = GC.GAME_MARGIN_FREETIMEBEAT_MULTIPLIER;
				return beat;
			}
		}
		return null;
	}

	public BeatOneshot AddBeatOneshot(int rowID, float startBeat, float tick, OneshotPulseType pulseType, string customHitSound, float delay, float delayBeatOffset, float visualFreezeBeatOverride, int subdivCount, int subdivIndex, bool isBurnshot, float holdDuration, float holdCueOffset)
	{
		float hit = startBeat + delayBeatOffset + tick + delay;
		string kind = isBurnshot ? "burnshot" : delay > 0f ? "freezeshot" : "oneshot";
		string subdiv = subdivCount > 1 ? $" {subdivIndex + 1}/{subdivCount}" : "";
		return NewBeat<BeatOneshot>(rowID, FormattableString.Invariant($"{kind}{subdiv} bar {conductor.barNumberUpdateOnBar} beat {hit + 1f:0.##}"), conductor.SongTime(hit, true), conductor.SongTime(hit + holdDuration, true));
	}

	public void OnBeat(int id, bool flag = false, SoundData sound = null)
	{
		throw new NotImplementedException("gap");
	}

	public void OffBeat(int id)
	{
		throw new NotImplementedException("gap");
	}

	public void OnBeatClassic(int id, int rowID, float startBeat, float tick, int cycleFreq, SwingBeatType beatType, bool offOtherBeats, float customSwing = 0f)
	{
		throw new NotImplementedException("gap");
	}

	public void OnBeatOneshotAndBeep(int id, int rowID, float startBeat, float tick, float delay, bool flag, bool flag2)
	{
		throw new NotImplementedException("gap");
	}

	public void ChangeLoopOneshotSimple(int rowID, float delay, float tick, bool flag = false, bool flag2 = true)
	{
		throw new NotImplementedException("gap");
	}

	public void KillOneshot(int rowID, float beat)
	{
		throw new NotImplementedException("gap");
	}

	public void StopBeats(bool flag = false)
	{
		throw new NotImplementedException("gap");
	}

	public string GetPlayerHandPopSound(bool hand1)
	{
		throw new NotImplementedException("gap");
	}

	public scrHandController GetHandControllerFromInt(int room)
	{
		throw new NotImplementedException("gap");
	}

	public HandUpdateType GetP1HandUpdateType(bool isShort)
	{
		throw new NotImplementedException("gap");
	}

	public HandUpdateType GetP2HandUpdateType(bool isShort)
	{
		throw new NotImplementedException("gap");
	}

	public void OnMistakeOrHeal(float offset, float weight, RowEntity mistakeEntity = null, bool recordMistake = false, RDPlayer playerID = RDPlayer.P1)
	{
		throw new NotImplementedException("gap");
	}

	public void FlashBorderFeedback(bool heal)
	{
		throw new NotImplementedException("gap");
	}

	public void AddLevelDeath()
	{
		throw new NotImplementedException("gap");
	}

	public void FailLevel(RowEntity ent)
	{
		throw new NotImplementedException("gap");
	}

	public void FailLevelLite()
	{
		throw new NotImplementedException("gap");
	}

	public void WinLevel()
	{
		playing = false;
	}

	public void SkipLevel()
	{
		throw new NotImplementedException("gap");
	}

	public void Restart(bool fromCheckpoint)
	{
		GoToScene(Scenes.scnGame);
	}

	public void Quit()
	{
		GoToLevelSelect();
	}

	public void TogglePauseGame()
	{
		if (pauseBlocked && !paused)
		{
			return;
		}
		paused = !paused;
		audioPaused = paused;
		Time.timeScale = paused ? 0f : conductor.speed;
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
			pauseMenu.Show();
		}
		else
		{
			pauseMenu.Hide();
		}
	}

	public void SetGameState(GameState state, float delay)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSlowdown(float multiplier)
	{
		throw new NotImplementedException("gap");
	}

	public void SetVisualSpeed(float speed)
	{
		visualSpeed = speed;
	}

	public void MoveWorldSpaceToRoom(int room)
	{
		throw new NotImplementedException("gap");
	}
}
