using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RDLevelEditor;
using RDTools;
using RDTools.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Path = System.IO.Path;


/// <summary>
/// LevelBase is a class that describes a particular level in RDLib. Every minigame in Rhythm Doctor has its own specific class that inherits from LevelBase.<br/>
/// All variables are serialized. Every variable corresponds to one in JSON.
/// </summary>
// Don't remove the "nullable" comment from the top of this file, as this significantly cuts down on compile times (even though %99.9 of the code isn't nullable)
#nullable enable
public class LevelBase : RDClass {

    public const float DefaultBPM = 100f;
    public const int DefaultCrotchetsPerBar = 8;

    // Data
    /// <summary>
    /// The level data.<br/>
    /// If level.data is not loaded into memory, this variable is set to null.
    /// </summary>
    public RDLevelEditor.RDLevelData data;
    /// <summary>
    /// Reference to the level's events list.<br/>
    /// Equivalent to data.levelEvents, except this variable is null if the level isn't loaded.
    /// </summary>
    public List<RDLevelEditor.LevelEvent_Base> levelEvents;
    /// <summary>
    /// Reference to a 2D list containing level events per bar straight off the bat. Index this list by the bar to get a list of events that occur on that bar number.
    /// </summary>
    public List<RDLevelEditor.LevelEvent_Base>[] levelEventsPerBar;
    /// <summary>
    /// Array representing the amount of crotchets per bar. This may vary throughout the level due to the level playing fast or slow over certain areas.
    /// </summary>
    public int[] crotchetsInEachBar;

    // Compile Time
    /// <summary>
    /// Whether the level plays a song when it gets to bar number 1.
    /// </summary>
    private bool songPlaysAtFirstBar = false;
    /// <summary>
    /// The first bpm found in all of the level events.
    /// </summary>
    private float firstBPMFound = 0f;
    /// <summary>
    /// The amount of floating texts created so far.
    /// </summary>
    [NonSerialized]
    public int floatingTextsCreatedCount = 0;

    // Tagged Events
    /// <summary>
    /// Whether or not the current event is running as a result of a tagged event.
    /// </summary>
    public bool runningFromTag = false;
    /// <summary>
    /// The type of tagged event we're currently running. Set to TaggedEventType.All is all events are allowed to run.
    /// </summary>
    public TaggedEventType runningTagEventType = TaggedEventType.All;


    public bool loadingSuccessful = true;
    public List<BPMChange> bpmChanges = new();
    public List<RDLevelEditor.LevelEvent_SetCrotchetsPerBar> cpbEvents = new();
    public List<RDLevelEditor.LevelEvent_Base> dynamicallyAddedEvents = new();
    public Dictionary<string, List<RDLevelEditor.LevelEvent_Base>> taggedEvents = new();
    [NonSerialized]
    public Dictionary<string, CustomAnimationData> customCharacterData = new();
    [NonSerialized]
    public Dictionary<string, CustomSprite> sprites = new();
    public Dictionary<string, AudioClip> preparedAudioClips = new();

    private static AudioMixerGroup _musicGroup;
    public static AudioMixerGroup musicGroup {
        get {
            // The mixer group is looked up once and shared by every level.
            if (_musicGroup is null) {
                _musicGroup = RDUtils.GetMixerGroup("LevelMusic");
            }
            return _musicGroup;
        }
    }

    // Global Variables

    /// <summary>
    /// The level to auto-skip to if the level is called via autoskip.
    /// </summary>
    public Level levelToSkipTo;
    /// <summary>
    /// Must be cleared before setting to Regular, boss, or XmasBoss, so either never set this to another level type, or clear first.
    /// </summary>
    public LevelType levelType;
    public bool multiroom = false;
    public float subdivisionMissWeight = 0f;
    public bool noHitFlashBorder = false;
    public bool showHitstripOnlyOnActiveBeats = false;
    public bool noHitStrips = false;
    public bool activeDialogues = false;
    public bool activeDialoguesImmediately = false;
    public float[] rankLowerBounds = { 216172782113783808, 0.000000000000000000000000000000000000069524784f, 50331650, 0.00000000000000000000000000000000013347289f, 0.00000000000000000000000000000000015068368f, 0.000000000000000000000000000000000000226637732f };
    public string[] rankDescriptions = {"Error: F", "Error: C", "Error: D", "Error: B", "Error: A", "Error: S"};
    public int bossActNum = -1;
    /// <summary>
    /// Amount of crotchets before a monitor breaks on a miscue in boss levels.
    /// </summary>
    public float crotchetsToExplode = 1f;
    public bool wobblyLines = false;
    public bool doublePulse = true;
    public bool pauseOn7thBeat = false;
    public float statusSignWidth = -1f;
    public bool fullResolutionRenderTextures = false;
    public bool dontAddEmptyStripsForPlayers = false;
    public bool noSmartJudgment = false;
    public bool bombBeats = false;
    public bool smoothShake = false;
    public bool rotateShake = false;
    public bool invisibleChars = false;
    public bool invisibleHeart = false;
    public bool disableRowChangeWarningFlashes = false;
    public bool instantRowChange = false;
    public bool dogMode = false;
    public bool noBananaBeats = false;
    public bool noOneshotShadows = false;
    public bool hideHandsOnStart = false;
    public bool noHands = false;
    public bool noRowAnimsOnStart = false;
    public bool charsOnlyOnStart = false;
    public bool subdivisions = false;
    public bool rowReflections = false;
    public bool rowReflectionsJumping = false;
    public bool cpuIsP2On2P = false;
    public bool shadowRowsCopyExpressions = false;
    public bool skipRankText = false;
    public bool useScore = false;
    public bool alternativeMatrix = false;
    public bool classicHitParticles = false;
    public bool legacyTaggedEvents = false;
    public bool playerDrives7thBeat = false;
    public bool useFlashFontForFloatingText = false;
    public bool manualLyricAlpha = false;
    public float missesToCrackHeart = 5f;
    public bool flashTextEnabled = false;
    public bool noCutsceneLetterbox = false;
    public bool alwaysSkippableCutscene = false;
    public bool runTaggedEventsWhileScrubbing = false;
    public bool noPopHitstrips = false;
    public bool noShadowRowWeighting = false;
    public bool noHitParticles = false;
    public bool cutsceneLevel = false;
    public float heartExplodeMultiplier = 0.6f;
    public bool useSyncoPitchShift = false;
    public bool oldRoomBlending = false;
    public bool oldBassDrop = false;
    public bool oldSubdivFriendBehavior = false;
    public bool booleansDefaultToTrue = false;
    public int score = 0;
    public bool startImmediately = false;
    public bool noGetSet = false;
    public bool gentleBassDrop = false;
    public bool dialogTickerSounds = false;
    public bool countHeldPresses = false;
    public float mistakeWeight = 1f;
    public HeartExplodeType heartExplodeType = HeartExplodeType.GatherAndCeil;
    public bool hideHandsAfterStart = false;
    public bool PanExplodeSound = false;
    public float shockwaveSizeMultiplier = 1f;
    public float shockwaveDistortionMultiplier = 1f;
    public float shockwaveDurationMultiplier = 1f;
    public bool forceNoFrameOffsets = false;
    public bool noFreezeshotExplosion = false;
    public bool earlyFreezeshotExplosion = false;
    public int[] checkpointBarsDesc = new int[0];
    public (int, int)[] cutsceneBarsDesc = new (int, int)[0];
    public string[] songsUsed = null;
    public string customGameoverDescription = null;
    public string customGameoverHeader = null;
    public bool noBossFail = false;
    public bool manualHeartCrack = false;
    public bool shouldJyiSayOneshot = true;
    public bool failedLevel = false;
    /// <summary>
    /// Whether the level is skippable using Enter. Generally used for jokes, or for levels that need a quicker way to skip.
    /// </summary>
    public bool skippable = false;
    public bool skippableRankScreen = true;
    public bool runFirstActionBarInPreactions = false;
    public bool keepHandsInFront = false;
    public bool missedAny = false;
    public bool delayRankVoice = false;
    public bool museDashResults = false;
    public bool loadedHeldBeatSounds = false;
    /// <summary>
    /// The number of seconds that have passed since the last frame.<br/>
    /// Set at the beginning of actions().
    /// </summary>
    public float deltaTime;

    private const string LevelsFolder = "EditorLevels";
    public float specialSpeedHack;
    private scrExecuteOnHit? eohMarginPerfect;
    private scrExecuteOnHit? eohMarginEarly;
    private scrExecuteOnHit? eohMarginLate;
    private scrExecuteOnHit? eohMarginCompleteMiss;
    private bool hasWarnedMargin;
    private const string LevelAssetPath = "Levels/";
    private const string PublicPrefabPath = "PublicPrefabs/";

    public List<int> rowReflectionJumpOverrides = new();
    public float hitMarginMultiplier = 1f;
    public bool narrateHP = true;
    public List<AudioSource> metronomeAudioSources = new();
    private readonly int[] OnTopRoomSelection = new int[] { -1 };

    #region Shortcuts

    public bool dialogueTickerSounds => dialogTickerSounds;
    public bool skippedLastSkippableCutscene => game.skippedLastSkippableCutscene;
    public bool shouldMakeHealthBar => levelType == LevelType.Boss && !(game.currentLevel is Level_Lesmis);

    /// <summary>
    /// An alias for <code>game.rankscreen</code>.
    /// </summary>
    public Rankscreen rankscreen => game.rankscreen;
    /// <summary>
    /// An alias for <code>game.rows</code>. Returns an array of all rows in the level.
    /// </summary>
    public Row[] rows => game.rows;
    public Camera tkCam => room0.camera;
    /// <summary>
    /// An alias for <code>game.rooms[0]</code>. Returns the main room background.
    /// </summary>
    public RDRoom room0 => game.rooms[0];
    /// <summary>
    /// An alias for <code>game.rooms[1]</code>. Returns the room background to the left.
    /// </summary>
    public RDRoom room1 => game.rooms[1];
    /// <summary>
    /// An alias for <code>game.rooms[2]</code>. Returns the room background to the right.
    /// </summary>
    public RDRoom room2 => game.rooms[2];
    /// <summary>
    /// An alias for <code>game.rooms[3]</code>. Returns the room background to the top.
    /// </summary>
    public RDRoom room3 => game.rooms[3];
    /// <summary>
    /// An alias for <code>game.rows[0].ent</code>. Returns the first row entity in the main room.
    /// </summary>
    public RowEntity rowEnt0 => game.rows[0].ent;
    /// <summary>
    /// An alias for <code>game.rows[1].ent</code>. Returns the first row entity in the left room.
    /// </summary>
    public RowEntity rowEnt1 => game.rows[1].ent;
    /// <summary>
    /// An alias for <code>game.rows[2].ent</code>. Returns the first row entity in the right room.
    /// </summary>
    public RowEntity rowEnt2 => game.rows[2].ent;
    /// <summary>
    /// An alias for <code>game.rows[3].ent</code>. Returns the first row entity in the top room.
    /// </summary>
    public RowEntity rowEnt3 => game.rows[3].ent;

    #endregion

    /// <summary>
    /// Constructor for a LevelBase object that sets default values.
    /// </summary>
    public LevelBase() {
        levelType = LevelType.Regular;
        multiroom = false; // Use 4 rooms for multirow levels. Default false in JSON.
        doublePulse = true;

        // invisibleHeart = invisibility affects the heart sprite instead of just the characters
        // crotchetsToExplode = the number of crotchets before the heart should explode
        crotchetsToExplode = 1f;
        heartExplodeMultiplier = 0.6f;
        checkpointBarsDesc = new int[0];
        cutsceneBarsDesc = new (int, int)[0];
        heartExplodeType = HeartExplodeType.GatherAndCeil;
        missesToCrackHeart = 5f;
        shouldJyiSayOneshot = true;
        mistakeWeight = 1f;
        skippableRankScreen = true;
        shockwaveSizeMultiplier = 1f;
        shockwaveDistortionMultiplier = 1f;
        shockwaveDurationMultiplier = 1f;
        baseInit();
        Init();
    }
    /// <summary>
    /// Constructor for a LevelBase class created in the editor to create a level from scratch.
    /// </summary>
    /// <param name="data">The RDLevelData object to read the level parameters off of.</param>
    public LevelBase(RDLevelData? data) : this() {
        if (data == null) {
            return;
        }
        this.data = data;
        levelEvents = data.levelEvents;
        LevelSource levelSource = scnGame.levelToLoadSource;

        cpbEvents = new List<LevelEvent_SetCrotchetsPerBar>() { new LevelEvent_SetCrotchetsPerBar() { bar = 1, beat = 1, crotchetsPerBar = 8 } };
        // Events whose conditionals fail are removed before the tag index is built, so tags never
        // refer to them.
        levelEvents.RemoveAll((levelEvent) => {
            return !levelEvent.CheckConditionals(true);
        });

        // put any event with a tag in the tagged events list
        foreach (LevelEvent_Base a in data.levelEvents) {
            if (!String.IsNullOrEmpty(a.tag)) {
                if (!taggedEvents.TryGetValue(a.tag, out List<LevelEvent_Base>? list)) {
                    list = new List<LevelEvent_Base>();
                    taggedEvents.Add(a.tag, list);
                }
                list.Add(a);
            }
        }

        multiroom = true;

        // for regular levels only
        if (levelSource == LevelSource.LevelSelect) {
            // Rank descriptions come from the level data only for level-select play. The bounds
            // are taken from the data whenever it has them.
            rankDescriptions = data.settings.rankDescription;
        }
        rankLowerBounds = data.settings.rankLowerBounds ?? rankLowerBounds;
        // The heart cracks after rankLowerBounds[3] misses.
        missesToCrackHeart = rankLowerBounds[3];
        game.multiplayerAppearance = data.settings.multiplayerAppearance;

        // for every level subclass, remember: vanilla view
        if (GetType() == typeof(LevelBase) || levelSource == LevelSource.LevelSelect) {
            hideHandsAfterStart = true;
        }


        scrConductor.instance.externalSoundData = new Dictionary<string, SongOffset>();

        // Mods are matched case-insensitively after trimming. A mod that is not listed leaves the
        // default that is already set.
        if (data.settings.mods != null) {
            if (ModExists("bombBeats")) {
                bombBeats = true;
            }

            if (ModExists("smoothShake")) {
                smoothShake = true;
            }

            if (ModExists("rotateShake")) {
                rotateShake = true;
            }

            if (ModExists("noSmartBeatJudgment")) {
                noSmartJudgment = true;
            }

            if (ModExists("bossLevel")) {
                levelType = LevelType.Boss;
            }

            if (ModExists("cutsceneLevel")) {
                cutsceneLevel = true;
            }

            if (ModExists("skippable")) {
                skippable = true;
            }

            if (ModExists("wobblyLines")) {
                wobblyLines = true;
            }

            if (ModExists("doublePulse")) {
                doublePulse = true;
            }

            // This check comes after doublePulse, so listing both mods ends with doublePulse off.
            if (ModExists("noDoublePulse")) {
                doublePulse = false;
            }

            if (ModExists("showHitStripOnlyOnActiveBeats")) {
                showHitstripOnlyOnActiveBeats = true;
            }

            if (ModExists("invisibleCharacters")) {
                invisibleChars = true;
            }

            if (ModExists("disableRowChangeWarningFlashes")) {
                disableRowChangeWarningFlashes = true;
            }

            if (ModExists("noBananaBeats")) {
                noBananaBeats = true;
            }

            if (ModExists("noOneshotShadows")) {
                noOneshotShadows = true;
            }

            if (ModExists("hideHandsOnStart")) {
                hideHandsOnStart = true;
            }

            if (ModExists("noRowAnimsOnStart")) {
                noRowAnimsOnStart = true;
            }

            if (ModExists("charsOnlyOnStart")) {
                charsOnlyOnStart = true;
            }

            if (ModExists("subdivisions")) {
                subdivisions = true;
            }

            if (ModExists("noHands")) {
                noHands = true;
            }

            if (ModExists("cpuIsP2On2P")) {
                cpuIsP2On2P = true;
            }

            if (ModExists("skipRankText")) {
                skipRankText = true;
            }

            if (ModExists("useScore")) {
                useScore = true;
            }

            if (ModExists("startImmediately")) {
                startImmediately = true;
            }

            if (ModExists("shadowRowsCopyExpressions")) {
                shadowRowsCopyExpressions = true;
            }

            if (ModExists("oldRoomBlending")) {
                oldRoomBlending = true;
            }

            if (ModExists("oldSubdivFriendBehavior")) {
                oldSubdivFriendBehavior = true;
            }

            if (ModExists("booleansDefaultToTrue")) {
                booleansDefaultToTrue = true;
            }

            if (ModExists("classicHitParticles")) {
                classicHitParticles = true;
            }

            if (ModExists("legacyTaggedEvents")) {
                legacyTaggedEvents = true;
            }

            if (ModExists("playerDrives7thBeat")) {
                playerDrives7thBeat = true;
            }

            if (ModExists("manualLyricAlpha")) {
                manualLyricAlpha = true;
            }

            if (ModExists("runTaggedEventsWhileScrubbing")) {
                runTaggedEventsWhileScrubbing = true;
            }

            if (ModExists("noPopHitstrips")) {
                noPopHitstrips = true;
            }

            if (ModExists("noShadowRowWeighting")) {
                noShadowRowWeighting = true;
            }

            if (ModExists("fullResolutionRenderTextures")) {
                fullResolutionRenderTextures = true;
            }

            if (ModExists("useSyncoPitchShift")) {
                useSyncoPitchShift = true;
            }
        }
    }

    /// <summary>
    /// This expects data.settings.mods to be non-null. Every caller checks that first.
    /// </summary>
    private bool ModExists(string mod) {
        foreach (string modName in data.settings.mods) {
            if (string.Equals(modName.Trim(), mod, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
        }
        return false;
    }

    public static LevelBase? InstantiateLevelClass(Level level) {
        // The level type must have a parameterless public constructor for this overload, and a
        // constructor taking RDLevelData for the overload below.
        Type levelType = LevelSelector.GetLevelTypeFromEnum(level);
        return Activator.CreateInstance(levelType) as LevelBase;
    }
    public static LevelBase? InstantiateLevelClass(Level level, RDLevelData data) {
        Type levelType = LevelSelector.GetLevelTypeFromEnum(level);
        return Activator.CreateInstance(levelType, data) as LevelBase;
    }
    public static LevelBase? InstantiateLevelClass(string jsonText) {
        RDLevelData? data = DecodeLevelData(jsonText);
        // Unreadable level text gives a placeholder level marked as failed when in the editor.
        // Outside the editor it flags the error, returns to level select, and returns null.
        if (data == null) {
            if (scnEditor.instance != null) {
                return new LevelBase() { multiroom = true, loadingSuccessful = false };
            } else {
                scnCLS.errorLoadingLevel = true;
                scnBase.GoToLevelSelect();
                return null;
            }
        }
        // A customClass that names a known Level enum value builds that subclass. Unknown or empty
        // names fall back to LevelBase.
        if (!String.IsNullOrEmpty(data?.settings.customClass)) {
            Level level = RDUtils.ParseEnum(data.settings.customClass, Level.None);
            if (level != Level.None) {
                return InstantiateLevelClass(level, data);
            }
        }
        return new LevelBase(data);
    }

    /* Tags */

    public void DisableTag(string tag) {
        foreach (KeyValuePair<string, List<LevelEvent_Base>> kvp in taggedEvents) {
            List<LevelEvent_Base> events = kvp.Value;
            // A key also matches when its text outside square brackets equals the tag, so a key
            // such as "intro[mimic]" is disabled by "intro".
            if (kvp.Key == tag || RDUtils.ExcludeSquareBracketed(kvp.Key) == tag) {
                foreach (LevelEvent_Base evt in events) {
                    evt.tagActive = false;
                }
            }
        }
    }
    public void EnableTag(string tag) {
        foreach (KeyValuePair<string, List<LevelEvent_Base>> kvp in taggedEvents) {
            List<LevelEvent_Base> events = kvp.Value;
            if (kvp.Key == tag || RDUtils.ExcludeSquareBracketed(kvp.Key) == tag) {
                foreach (LevelEvent_Base evt in events) {
                    evt.tagActive = true;
                }
            }
        }
    }
    public void DisableTagContaining(string tag) => DisableTagsContaining(tag);
    public void DisableTagsContaining(string tag) {
        foreach (KeyValuePair<string, List<LevelEvent_Base>> kvp in taggedEvents) {
            List<LevelEvent_Base> events = kvp.Value;
            // This is a plain substring test, so "a" disables every tag containing the letter a.
            if (kvp.Key.Contains(tag)) {
                foreach (LevelEvent_Base evt in events) {
                    evt.tagActive = false;
                }
            }
        }
    }
    public void EnableTagContaining(string tag) => EnableTagsContaining(tag);
    public void EnableTagsContaining(string tag) {
        foreach (KeyValuePair<string, List<LevelEvent_Base>> kvp in taggedEvents) {
            List<LevelEvent_Base> events = kvp.Value;
            if (kvp.Key.Contains(tag)) {
                foreach (LevelEvent_Base evt in events) {
                    evt.tagActive = true;
                }
            }
        }
    }

    public void RunTagContaining(bool legacy = false, TaggedEventType typeToRun = TaggedEventType.All, params string[] tags) {
        RunTagContainingGeneric(taggedEvents, legacy, typeToRun, tags);
    }

    public void RunTagContaining(bool legacy = false, params string[] tags) {
        RunTagContainingGeneric(taggedEvents, legacy, tags);
    }

    public void RunTagContainingGeneric(Dictionary<string, List<LevelEvent_Base>> dict, bool legacy = false, TaggedEventType typeToRun = TaggedEventType.All, params string[] tags) {
        // from https://stackoverflow.com/questions/19220887/check-if-a-string-contains-an-array-of-substrings-in-c-sharp
        foreach (var tagKvp in RDUtils.Filter(dict, (kvp) => {
            bool shouldRun = true;
            foreach (string tag in tags) {
                if (!kvp.Key.Contains(tag)) {
                    shouldRun = false;
                }
            }
            return shouldRun;
        })) {
            // A run is legacy if either the level-wide legacyTaggedEvents flag or the caller asks
            // for it.
            RunEventsWithTag(tagKvp.Key, legacy: legacyTaggedEvents || legacy, typeToRun: typeToRun);
        }
    }

    public void RunTagContainingGeneric(Dictionary<string, List<LevelEvent_Base>> dict, bool legacy = false, params string[] tags) {
        RunTagContainingGeneric(dict, legacy, TaggedEventType.All, tags);
    }
    public void RunTag(string tag) => RunTagWithType(tag, TaggedEventType.All);
    public void RunTagWithType(string tag, TaggedEventType typeToRun) => RunEventsWithTag(tag, -1f, false, legacyTaggedEvents, typeToRun);

    /// <summary>
    /// Tagged events keep their spacing relative to the earliest event under the tag. Each one is
    /// scheduled at beat + (its position - the earliest position). With the default beat -1, the
    /// base is the current beat within the bar.
    /// </summary>
    public void RunEventsWithTag(string tag, float beat = -1f, bool runPreEvent = false, bool legacy = false, TaggedEventType typeToRun = TaggedEventType.All) {
        if (beat < 0f) {
            beat = conductor.TimeToBeatRefreshOnBar(conductor.visualPos - conductor.startOfNextBarRefreshOnlyOnBar);
        }

        runningFromTag = true;

        if (taggedEvents.ContainsKey(tag)) {
            // Sorting by bar1000timesbeat makes events.First() the earliest event, which is the
            // anchor the offsets below are measured from.
            IOrderedEnumerable<LevelEvent_Base> events = taggedEvents[tag].OrderBy(a => a.bar1000timesbeat);

            foreach (var item in events) {
                if (item.tagActive) {
                    bool isSoundEvent = item is LevelEvent_PlaySound;
                    bool isPureTagEvent = item is LevelEvent_TagAction;

                    // A type filter other than All never skips TagAction events, so chained tags
                    // still fire when only sound or only non-sound events are requested.
                    if (typeToRun != TaggedEventType.All && !isPureTagEvent) { // RunTagWithType with anything other than All doesn't apply to pure tag events (TagAction)
                        if (typeToRun == TaggedEventType.OnlySound) {
                            if (!isSoundEvent) {
                                // We're looking for a sound event but this isn't a sound event, so skip over it
                                continue;
                            }
                        } else {
                            if (isSoundEvent) {
                                // We're looking for a non-sound event but this is a sound event, so skip over it
                                continue;
                            }
                        }
                    }

                    float beatDecimalValue;
                    // Levels older than version 53, or runs in legacy mode, measure the offset
                    // with raw beat values. Newer levels measure it in timeline columns through
                    // cpbEvents, so bars with non-standard lengths space events correctly.
                    if (legacy || data.settings.version < 53) {
                        // Using legacy tag behavior, in which case we use the beat decimal value rather than the actual column (doesn't respect non-standard subdivisions)
                        beatDecimalValue = item.beat - events.First().beat;
                    } else {
                        // We can use the actual columns (more modded-level friendly)
                        beatDecimalValue = RDLevelEditor.Timeline.GetColumnFromBarAndBeat(item.barAndBeat, cpbEvents, false) - RDLevelEditor.Timeline.GetColumnFromBarAndBeat(events.First().barAndBeat, cpbEvents, false);
                    }
                    float beatToRun = beat + beatDecimalValue;
                    // While scrubbing, events run at once instead of being scheduled, so their
                    // state is applied before the scrub moves on.
                    if (conductor.isScrubbingRefreshOnBar) {
                        runningFromTag = true;
                        runningTagEventType = typeToRun;
                        item.Run();
                        runningFromTag = false;
                    } else {
                        // The deferred callback sets runningFromTag and runningTagEventType
                        // itself. The flags cleared at the end of this method would already be
                        // reset by the time the callback fires.
                        scrExecuteOnCertainBeat.Add(() => {
                            runningFromTag = true;
                            runningTagEventType = typeToRun;
                            item.Run();
                            runningFromTag = false;
                        }, beatToRun, null, false, true, LevelEventType.None);
                    }
                }
            }
        }
        // This resets the flags so events run normally after this call do not look as if they came
        // from a tag.
        runningFromTag = false;
        runningTagEventType = TaggedEventType.All;
    }

    public void RunEventWithTag(string tag) => RunEventsWithTag(tag, -1f, false);
    /* End Tags */

    public bool isScrubbing => conductor.isScrubbing || conductor.runningScrubToNextBar;


    /// <summary>
    /// Reads the level events.<br/>
    /// Populates cpbEvents and crotchetsInEachBar.
    /// </summary>
    /// <param name="levelEvents">Reference to the level events; data.levelEvents.</param>
    public void CalculateCrotchetsInEachBar(List<RDLevelEditor.LevelEvent_Base> levelEvents) {

        int bars = 1;
        foreach (LevelEvent_Base item in levelEvents) {
            if (item is LevelEvent_SetCrotchetsPerBar) {
                cpbEvents.Add(item as LevelEvent_SetCrotchetsPerBar);
                // Only SetCrotchetsPerBar events decide the array length. Events in later bars
                // have no entry here.
                bars = Math.Max(bars, item.bar);
            }
        }

        // The size is the highest bar that has a SetCrotchetsPerBar event, plus one, so bar
        // numbers index the array directly.
        crotchetsInEachBar = new int[bars + 1];

        foreach (LevelEvent_SetCrotchetsPerBar item in cpbEvents) {
            int bar = item.bar;
            int crotchets = item.crotchetsPerBar;
            crotchetsInEachBar[bar] = crotchets;
        }

        int defaultCrotchets = DefaultCrotchetsPerBar;

        // Bars without their own SetCrotchetsPerBar value inherit the last one seen, starting from
        // DefaultCrotchetsPerBar. For example, a single event at bar 3 with 4 crotchets gives [8,
        // 8, 8, 4]. Index 0 is filled too, even though bars are counted from 1.
        for (int i = 0; i < bars; i++) {
            if (crotchetsInEachBar[i] == 0) {
                crotchetsInEachBar[i] = defaultCrotchets;
            } else {
                defaultCrotchets = crotchetsInEachBar[i];
            }
        }
    }

    /// <summary>
    /// Fixes the JSON objects for use in the "LevelData" constructor<br/>
    /// (Renames the Own flips to flipX and flipY. Stupid stupid stupid)
    /// </summary>
    /// <param name="text">The level text</param>
    private static RDLevelData? DecodeLevelData(string text) {
        // Change the Own flips to flipX and flipY
        string newText = FlipScreenFix(text);

        RDLevelData? levelData;
        // Discard unknown values and assign values to their appropriate place
        try {
            levelData = new RDLevelData(Json.Deserialize(newText) as Dictionary<string, object>, true);
        } catch (Exception e) {
            Debug.Log($"Error loading level from text:\n{e.Message}\n\n{e.StackTrace}\n\n{newText}");
            return null;
        }

        return levelData;
    }

    public static string FlipScreenFix(string text) {
        // These are exact text replacements, so they only match the spacing written here, colon
        // then one space. Any JSON key "x" or "y" holding a boolean is renamed as well.
        text = text.Replace("\"y\": true", "\"flipY\": true");
        text = text.Replace("\"x\": true", "\"flipX\": true");
        // they fixed these props at some point but still keep the old ones, leading to broken prefab generation
        text = text.Replace("\"y\": false", "\"flipY\": false");
        text = text.Replace("\"x\": false", "\"flipX\": false");
        return text;
    }

    /// <summary>
    /// Loads a custom character into the dictionary.
    /// </summary>
    /// <param name="characterData">The "characterData" dictionary to add this object</param>
    /// <param name="name">The key to store the character under</param>
    /// <param name="jsonData">The JSON text describing the character</param>
    /// <param name="mainTexture">The Texture2D for the main spritesheet</param>
    /// <param name="outlineTexture">The Texture2D for the outline</param>
    /// <param name="glowTexture">The Texture2D for the glow</param>
    /// <param name="freezeTexture">The Texture2D for the freeze</param>
    public static List<CustomAnimationData.JsonError> LoadCustomCharacter(Dictionary<string, CustomAnimationData> characterData, string name, string jsonData, Texture2D mainTexture, Texture2D outlineTexture, Texture2D glowTexture, Texture2D freezeTexture) {
        // If the name already exists, the first character is kept and an empty error list is
        // returned.
        if (characterData.ContainsKey(name)) {
            return new List<CustomAnimationData.JsonError>();
        }

        CustomAnimationData customAnimationData = new();

        customAnimationData.Setup(jsonData, mainTexture, outlineTexture, glowTexture, freezeTexture);
        // A character with no name of its own takes the dictionary key as its name.
        if (RDUtils.IsNullOrEmpty(customAnimationData.name)) {
            customAnimationData.name = name;
        }
        // A character that has any JSON error is not stored, but its errors are still returned to
        // the caller.
        if (customAnimationData.jsonErrors.Count == 0) {
            characterData.Add(name, customAnimationData);
        }

        return customAnimationData.jsonErrors;
    }

    /// <summary>
    /// Counts the successful starting button presses and subdivided notes given the list of level events.<br/>
    /// Combined events (AddClassicBeat and AddFreeTimeBeat with burst enabled) are counted once, since they are exactly the same object (they both generate "true").
    /// </summary>
    /// <param name="events">A list of level events to run per frame</param>
    public int CountHits(List<LevelEvent_Base>? events = null) {
        if (events == null) {
            events = data.levelEvents;
        }
        int result = 0;
        List<float> uniqueOneshotBeats = new();
        // Classic and free-time beats count as one hit each. Oneshots count one hit per loop and
        // per subdivision. Hits whose absolute beat lies within 0.001 of an earlier one are
        // counted once, so overlapping oneshot events do not double count.
        foreach (LevelEvent_Base levelEvent in events) {
            if (levelEvent.active) {
                if (levelEvent is LevelEvent_AddClassicBeat || levelEvent is LevelEvent_AddOneshotBeat || levelEvent is LevelEvent_AddFreeTimeBeat) {
                    if (levelEvent is LevelEvent_AddOneshotBeat oneshotBeat) {
                        // Subdivisions below 1 are treated as 1, so every loop counts at least one
                        // hit.
                        int subdivisionRatio = UnityEngine.Mathf.Max(oneshotBeat.subdivisions, 1);
                        for (int iter = 0; iter < oneshotBeat.loops + 1; iter++) {
                            for (int subdivIndex = 0; subdivIndex < subdivisionRatio; subdivIndex++) {
                                // 0.4 tick split 2 ways = beat tick 0.2 + beat tick 0.2 because without a second split on the first index the result would be 0.2 which would be wrong
                                float absoluteClapBeat = oneshotBeat.BarAndBeatToAbsoluteBeat(oneshotBeat.barAndBeat);
                                float subdividedTick = oneshotBeat.tick / (float)subdivisionRatio;
                                // For example, with delay 0, interval 2, tick 0.4 and 2
                                // subdivisions, loop 1 gives 2.4 and 2.6 beats after the event's
                                // own beat.
                                float beatTick = oneshotBeat.delay + oneshotBeat.interval * iter + oneshotBeat.tick + subdividedTick * (subdivIndex);
                                float uniqueBeatID = absoluteClapBeat + beatTick;
                                bool uniqueBeatIDFound = false;
                                foreach (float existingUniqueID in uniqueOneshotBeats) {
                                    if (UnityEngine.Mathf.Abs(uniqueBeatID - existingUniqueID) < 0.001f) {
                                        uniqueBeatIDFound = true;
                                    }
                                }
                                if (!uniqueBeatIDFound) {
                                    uniqueOneshotBeats.Add(uniqueBeatID);
                                    result++;
                                }
                            }
                        }
                    } else {
                        result++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Sets the missesToCrackHeart to one more than rankLowerBounds[3].
    /// </summary>
    public bool isOneRowButNotBoss { set { if (value) { missesToCrackHeart = rankLowerBounds[3] + 1; } } }
    /// <summary>
    /// Contains functionalities to run before each bar.<br/>
    /// Override it to add more functionalities by calling "base.basePreactions()" at the top of the override. (If you want to run already-existing stuff #1)<br/>
    /// Examples of base functionalities:<br/>
    /// - The first bar, set the BPM, and the events that say "run this on the first bar on preactions instead of bar"<br/>
    /// </summary>
    public void basePreactions() {
        // The low-health check runs before the bar-0 and data checks, so it also fires for levels
        // without data.
        if (levelType == LevelType.Boss) {
            if (rows[1].ent != null) {
                if (Is1HP()) {
                    OnLowHealthEveryPrebar();
                }
            }
        }
        // Bar 0 is the pre-start state. No level events run there.
        if (conductor.barNumber == 0) {
            return;
        }

        if (data == null) {
            return;
        }

        scnEditor editor = scnEditor.instance;

        if (conductor.barNumber == 1) {
            // Bar 1 resets the tempo to the first BPM found, so replays and scrubs back to the
            // start do not keep a later tempo.
            conductor.SetBPM(firstBPMFound, true);

            if (!songPlaysAtFirstBar) {
                conductor.PlayNoSong();
            }

            // When the first beat runs on prebar, beat-1 OnBar events of bar 1 are moved to
            // OnPrebar before the loop below runs them. ShowHands events keep their bar timing.
            if (runFirstActionBarInPreactions || data.settings.firstBeatBehavior == FirstBeatBehavior.RunEventsOnPrebar) {
                if (levelEventsPerBar.Length >= 2) {
                    foreach (LevelEvent_Base levelEvent in levelEventsPerBar[1]) {
                        if (levelEvent.beat == 1 && levelEvent.executionTime == LevelEventExecutionTime.OnBar && levelEvent.type != LevelEventType.ShowHands) {
                            levelEvent.executionTime = LevelEventExecutionTime.OnPrebar;
                        }
                    }
                }
            }
        }

        // After a fail, no further prebar events run. Bar-1 setup above still runs.
        if (failedLevel) {
            return;
        }

        if (conductor.barNumber < levelEventsPerBar.Length) {
            // Ordering by descending on the boolean puts SetBeatsPerMinute events first, so the
            // new tempo applies before other prebar work in the same bar.
            foreach (LevelEvent_Base evt in levelEventsPerBar[conductor.barNumber].OrderByDescending(levelEvent => levelEvent is LevelEvent_SetBeatsPerMinute)) {
                // Run all pre-bar settings (THIS DOES NOT RUN ANYTHING EXCEPT THE PREACTIONS PART OF THESE THINGS!!)
                // AKA AnimateHandles has a startTilePos::Apply part that runs on prebar but not on the event's actual run
                evt.RunPrebar();
                // Special case for SetRowXs - run all pre-bar settings as well as the run, since SetRowXs only does something drastic on Run
                if (evt is LevelEvent_AddClassicBeat beat) {
                    // setRowXs gets both its prebar and its Run here, because it only changes
                    // anything on Run and that must happen before the bar starts.
                    if (beat.setRowXs != null) {
                        beat.setRowXs.RunPrebar();
                        beat.setRowXs.Run();
                    }
                }

                if (evt.executionTime == LevelEventExecutionTime.OnPrebar && (RDUtils.IsNullOrEmpty(evt.tag) || evt.tagRunNormally || runTaggedEventsWhileScrubbing)) {
                    evt.Run();
                }
            }
        }

        // The editor metronome plays one high click on beat 1 and crotchetsPerBar - 1 low clicks
        // after it. For example, 8 crotchets give 1 high and 7 low clicks. The sources are kept so
        // they can be stopped.
        if (editor != null && !conductor.isScrubbing) {
            metronomeAudioSources.Clear();

            string highPulseSound = editor.xmasSeason ? "sndSleighHi" : "sndMetronomeClickHigh";
            string lowPulseSound = editor.xmasSeason ? "sndSleighLo" : "sndMetronomeClickMid";

            AudioMixerGroup metronomeInstrument = RDUtils.GetMixerGroup("MetronomeClicks");

            AudioSource audioSource = conductor.PlayBeat(highPulseSound, 0f, 1f, metronomeInstrument);
            metronomeAudioSources.Add(audioSource);

            for (int i = 1; i < conductor.crotchetsPerBar; i++) {
                audioSource = conductor.PlayBeat(lowPulseSound, conductor.BeatToTime(i), volume: 1f, instrument: metronomeInstrument);
                metronomeAudioSources.Add(audioSource);
            }
        }
    }

    /// <summary>
    /// Contains functionalities to run on the start of each bar (very concise).<br/>
    /// Override it to add more functionalities that occur once per bar (ie. toggle on off conductor-related objects)<br/>
    /// Examples of base functionalities:<br/>
    /// - Run the actions part of the level events
    /// </summary>
    public void baseActions() {
        if (conductor.barNumber == 0) {
            return;
        }

        if (data == null) {
            return;
        }

        // Stutter caches and paster state are cleared every bar, even after a fail.
        foreach (var room in Vfx.rooms) {
            room.stutter?.ClearStutterCache();
            room.renderTexPaster?.Reset();
        }

        if (failedLevel) {
            return;
        }

        if (conductor.barNumber < levelEventsPerBar.Length) {
            foreach (LevelEvent_Base item in levelEventsPerBar[conductor.barNumber]) {
                if (item.executionTime == LevelEventExecutionTime.OnBar) {
                    // Tagged events run on their bar only if tagRunNormally is set or
                    // runTaggedEventsWhileScrubbing is on. Otherwise they run only through the tag
                    // methods.
                    if (RDUtils.IsNullOrEmpty(item.tag) || item.tagRunNormally || runTaggedEventsWhileScrubbing) {
                        item.Run();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes various setups for the level on Start.
    /// </summary>
    public void baseInit() {
        // The Level value comes from the class name with "Level_" removed. Classes that do not
        // match get Level.None and keep the default levelType.
        if (!Enum.TryParse(this.GetType().ToString().Replace("Level_", ""), out Level level)) {
            level = Level.None;
        }
        if (GC.levelMetadata.ContainsKey(level)) {
            LevelMetadata data = GC.levelMetadata[level];
            levelType = data.type;
        }
    }
    /// <summary>
    /// Contains functionalities to run on Start().
    /// </summary>
    public virtual void Init() {
    }
    /// <summary>
    /// Contains functionalities to run on the start of each bar.<br/>
    /// If you experience issues with this function, try using baseActions instead.
    /// </summary>
    public virtual void preactions() {
    }
    /// <summary>
    /// Contains functionalities to run on the start of each bar.<br/>
    /// If you experience issues with this function, try using basePreactions instead.
    /// </summary>
    public virtual void actions() {
    }
    /// <summary>
    /// Contains functionalities to run before each frame is rendered on the screen.
    /// </summary>
    public virtual void Update() {
    }
    /// <summary>
    /// Contains functionalities to look at each level event being run.
    /// </summary>
    public virtual void LevelEventWasRun(LevelEvent_Base levelEvent) {
    }

    /* Conveniences */

    /// <summary>
    /// Returns true if the player (or perhaps CPU) is on 1 HP on the left side.<br/>
    /// Only works in boss levels, though.
    /// </summary>
    public bool Is1HP() {
        // This is true when one more miss on row 1 would reach missesToCrackHeart.
        return game.rows[1].ent != null && game.currentLevel.missesToCrackHeart == game.rows[1].ent.rowMisses + 1;
    }

    private OneshotSpotlights GetOneshotSpotlights(int roomIndex) {
        if (roomIndex != -1) {
            return game.rooms[roomIndex].oneshotSpotlights;
        }
        // Room -1 uses the global spotlights instead of a room's own.
        return Vfx.oneshotSpotlights;
    }

    public virtual void BeepReady(float beepPeriod, bool fromTop = false, int[]? rooms = null) {
        if (rooms == null) {
            // The default room list holds only -1, the global spotlights.
            rooms = OnTopRoomSelection;
        }
        foreach (int room in rooms) {
            GetOneshotSpotlights(room).Flash(fromTop);
        }
        PlayBeepAnimations(0, beepPeriod);
    }

    public virtual void BeepGet(float beepPeriod, bool fromTop = false, int[]? rooms = null) {
        if (rooms == null) {
            rooms = OnTopRoomSelection;
        }
        foreach (int room in rooms) {
            GetOneshotSpotlights(room).Show(0, fromTop);
        }
        PlayBeepAnimations(1, beepPeriod);
    }

    public virtual void BeepSet(float beepPeriod, bool fromTop = false, int[]? rooms = null) {
        if (rooms == null) {
            rooms = OnTopRoomSelection;
        }
        foreach (int room in rooms) {
            GetOneshotSpotlights(room).Show(1, fromTop);
        }
        PlayBeepAnimations(2, beepPeriod);
    }

    public virtual void BeepGo(float beepPeriod, bool fromTop = false, int[]? rooms = null) {
        if (rooms == null) {
            rooms = OnTopRoomSelection;
        }
        foreach (int room in rooms) {
            GetOneshotSpotlights(room).Hide(fromTop);
        }
        PlayBeepAnimations(3, beepPeriod);
    }

    public virtual void PlayBeepAnimations(int beep, float beepPeriod = 0f) {
        foreach (Row row in rows) {
            if (row.rowType == RowType.Oneshot) {
                string animName = row.ent.character.beepAnimName + beep.ToString();
                if (row.ent.character.ExpressionExists(animName, false) && !row.ent.character.noBeep) {
                    // Only the "get" beep (index 1) keeps its animation after playing.
                    row.ent.character.keepAnimation = beep == 1;
                    // The expression speed is scaled so the animation lasts one beep period. For
                    // example, a crotchet of 0.6 s and a beepPeriod of 0.3 s give speed 2. A
                    // period of 0 plays at normal speed.
                    float speed = beepPeriod == 0f ? 1f : conductor.crotchet / beepPeriod;
                    row.ent.character.PlayExpression(animName, false, true, speed, false, 0f);
                }
            }
        }
    }

    public virtual IEnumerator LoadBigAssets() {
        yield break;
    }

    public virtual IEnumerator LoadCustomAssets() {
        // The on-top hand controller is hidden for every source except InternalPath.
        if (scnGame.levelToLoadSource != LevelSource.InternalPath) {
            game.handControllerOnTop.shouldShow = false;
        }
        string inkFile = data.settings.inkFile;
        if (!string.IsNullOrEmpty(inkFile)) {
            ink.Load(inkFile);
        } else if (levelType == LevelType.Cutscene) {
            ink.Load("diaCutscenes");
        }

        if (data.settings.mods != null && ModExists("adaptRowsToRoomHeight")) {
            foreach (RDRoom room in game.rooms) {
                room.rowSeparationTiedToRoomHeight = true;
            }
        }

        foreach (RDRoom room in Vfx.rooms) {
            room.DisableThemeGeneralEffects(true);
            room.PreloadFX();
        }

        // This must run before the event loop below, because the column maths in RunEventsWithTag
        // reads cpbEvents.
        CalculateCrotchetsInEachBar(levelEvents);

        int lastBar = 0;
        foreach (LevelEvent_Base levelEvent in levelEvents) {
            // Room 4 in event data is remapped to -1, the room index the rest of this class treats
            // as the on-top or all-rooms target.
            if (levelEvent.room == 4) {
                levelEvent.room = -1;
            }
            int bar = levelEvent.bar;
            if (levelEvent is LevelEvent_PlaySong playSong) {
                // Only the first PlaySong sets the starting BPM, and basePreactions applies it on
                // bar 1. If no PlaySong exists, DefaultBPM is used further down.
                if (firstBPMFound == 0f) {
                    firstBPMFound = playSong.beatsPerMinute;
                }
                // A song on bar 1 stops basePreactions from calling PlayNoSong on the first bar.
                if (bar == 1) {
                    songPlaysAtFirstBar = true;
                }
                BPMChange bpmChange = new BPMChange(levelEvent.bar, levelEvent.beat, playSong.beatsPerMinute, 0f);
                bpmChanges.Add(bpmChange);
            } else if (levelEvent is LevelEvent_SetBeatsPerMinute setBPM) {
                BPMChange bpmChange = new BPMChange(levelEvent.bar, levelEvent.beat, setBPM.beatsPerMinute, 0f);
                bpmChanges.Add(bpmChange);
            }

            if (levelEvent.usesPrepare) {
                game.StartCoroutine(levelEvent.Prepare());
            } else {
                levelEvent.prepared = true;
            }
        }

        // Dynamically added events are appended after the BPM and prepare scan above, so they add
        // no BPM change and are not started by it. They still take part in the oneshot merge, the
        // per-bar bucketing and the wait for prepared below.
        levelEvents.AddRange(dynamicallyAddedEvents);

        // Oneshots that land on the same absolute beat as the previous oneshot from another bar are merged into that bar
        LevelEvent_AddOneshotBeat? previousOneshot = null;
        // Oneshots are merged by absolute clap position. When a oneshot lands within 0.001 beats
        // of the previous kept oneshot but sits in a different bar, it is moved into that earlier
        // bar. Its beat is shifted by the distance between the two bar starts, so its absolute
        // time does not change. For example, with 8 crotchets per bar, a oneshot at bar 3 beat 1
        // that matches one kept in bar 2 becomes bar 2 beat 9.
        BarAndBeat previousBarStart = default;
        foreach (LevelEvent_Base levelEvent in levelEvents) {
            if (levelEvent is LevelEvent_AddOneshotBeat oneshot) {
                // This compares only against the last oneshot that was kept, not against every
                // earlier one. A merged oneshot never replaces previousOneshot, so a run of
                // matches all fold into the first bar of the run.
                if (previousOneshot != null && previousOneshot.bar != oneshot.bar && Mathf.Abs(previousOneshot.absoluteClapPos - oneshot.absoluteClapPos) < 0.001f) {
                    BarAndBeat barStart = new BarAndBeat(oneshot.bar, 1f);
                    float beatOffset = oneshot.BarAndBeatToAbsoluteBeat(barStart) - oneshot.BarAndBeatToAbsoluteBeat(previousBarStart);
                    oneshot.bar = previousOneshot.bar;
                    oneshot.beat += beatOffset;
                } else {
                    previousOneshot = oneshot;
                    previousBarStart = new BarAndBeat(oneshot.bar, 1f);
                }
            }
            // lastBar is read after any merge, so it uses the possibly earlier bar of a moved
            // oneshot. It sizes levelEventsPerBar.
            lastBar = Math.Max(lastBar, levelEvent.bar);
        }

        // The array has lastBar + 1 slots so it can be indexed by bar number directly. The loop
        // below only fills slots 0 to lastBar - 1, so the null check further down creates the last
        // list when it is first needed.
        levelEventsPerBar = new List<LevelEvent_Base>[lastBar + 1];
        for (int i = 0; i < lastBar; i++) {
            levelEventsPerBar[i] = new List<LevelEvent_Base>();
        }
        foreach (LevelEvent_Base levelEvent in levelEvents) {
            int bar = levelEvent.bar;
            // This creates the list for any slot the loop above left null, which includes the last
            // bar.
            if (levelEventsPerBar[bar] == null) {
                levelEventsPerBar[bar] = new List<LevelEvent_Base>();
            }
            levelEventsPerBar[bar].Add(levelEvent);
        }

        // This fallback runs after the scan so that levels without any PlaySong still start at
        // DefaultBPM instead of 0.
        if (firstBPMFound == 0f) {
            firstBPMFound = DefaultBPM;
        }

        // This polls once per frame until every event reports prepared, since the Prepare
        // coroutines started above finish asynchronously. An exception while checking stops asset
        // loading for good.
        bool allPrepared = false;
        bool errorOccurred = false;
        do {
            try {
                allPrepared = true;
                foreach (LevelEvent_Base levelEvent in levelEvents) {
                    if (!levelEvent.prepared) {
                        allPrepared = false;
                        break;
                    }
                }
            } catch {
                errorOccurred = true;
                printe("Error loading big assets");
            }
            if (errorOccurred) {
                yield break;
            }
            yield return null;
        } while (!allPrepared);

        // Effects are preloaded again once all events are prepared. Premultiplied alpha is off
        // only when oldRoomBlending is set.
        foreach (RDRoom room in Vfx.rooms) {
            room.DisableThemeGeneralEffects(true);
            room.PreloadFX();
            room.SetPremultiplyAlpha(!oldRoomBlending);
        }

        // This runs after loading so booleansDefaultToTrue overrides the field defaults of b0 to
        // b9 before the level starts.
        if (booleansDefaultToTrue) {
            b0 = b1 = b2 = b3 = b4 = b5 = b6 = b7 = b8 = b9 = true;
        }
        yield return null;
    }

    public virtual void OnMistake(RowEntity? ent = null) {
    }

    public virtual void OnHit(HitType hitType, Beat? beat = null) {
    }

    public virtual void OnHeldPress(HitType hitType, Beat? beat = null) {
    }

    public virtual void OnLowHealthEveryPrebar() {
    }

    public virtual void OnHeartBeat() {
    }

    public void OnHit(OffsetType offsetType, Beat? beat = null) {
        HitType hitType = HitType.Hit;
        // The absolute value folds early and late offsets together: 0 is a hit, 1 a just miss, 2 a
        // complete miss. Any other value stays a hit.
        if (Mathf.Abs((int)offsetType) == 0) {
            hitType = HitType.Hit;
        }
        if (Mathf.Abs((int)offsetType) == 1) {
            hitType = HitType.JustMiss;
        }
        if (Mathf.Abs((int)offsetType) == 2) {
            hitType = HitType.MissCompletely;
        }
        OnHit(hitType, beat);
    }

    public void OnLowHealthRowEveryPrebar(int rowID) {
    }

    public virtual void OnEnterLowHealth() {
        Vfx.Flash(-1, 0.5f, 1f);
        game.frontOfAllOverlay.gameObject.SetActive(true);
        game.frontOfAllOverlay.color = RXColorExtensions.WithAlpha(Color.red, 0.2f);
    }

    public virtual void OnExitLowHealth() {
        game.frontOfAllOverlay.gameObject.SetActive(false);
    }

    public virtual bool FailLevel(RowEntity ent) {
        return false;
    }

    public void OnLevelStartedBase() {
        // Any miss after the start marks missedAny. This handler stays registered for the whole
        // level.
        scrExecuteOnHit.Add(() => {
            missedAny = true;
        }, HitType.AnyMiss, true, false, -1, false);
        Type thisType = GetType();
        Dictionary<Type, int> levelTries = RDStartup.levelTries;
        // Tries are counted per level class. PlayDialogueBasedOnTries reads this count.
        if (levelTries.ContainsKey(thisType)) {
            levelTries[thisType] += 1;
        } else {
            levelTries.Add(thisType, 1);
        }
    }

    public void ChallengeModeFakePause() {
        Vfx.SetOverlayToAlpha(0.6f, -1);
        RDTime.fakePauseEverything = true;
        game.SetVisualSpeed(0f);
    }

    public void ChallengeModeFakeResume() {
        Vfx.SetOverlayToAlpha(0f, -1);
        RDTime.fakePauseEverything = false;
        game.SetVisualSpeed(specialSpeedHack);
    }

    public void Test(string msg) {
        Debug.Log(msg);
    }

    public void TestSound(string msg) {
        Debug.Log(msg);
        scrConductor.PlayImmediatelyLevelEditor("sndKickRupture", RDUtils.GetMixerGroup("MasterPrivate"), 1f, 1f);
    }

    public void SetOneshotType(int row, string type) {
        // This returns when the row is null. A row without an entity still reaches the lines
        // below.
        if (rows[row] == null) {
            return;
        }
        if (Enum.TryParse(type, out WaveType waveType)) {
            rows[row].ent.oneshotRowController.waveManager.waveType = waveType;
        }
    }

    public void SetMistakeWeight(int row, float weight) {
        if (rows[row] == null) {
            return;
        }
        rows[row].mistakeWeight = weight;
    }

    public void SetMistakeWeightInstant(int row, float weight) {
        SetMistakeWeight(row, weight);
        RefreshMistakeWeight();
    }

    public void RefreshMistakeWeight() {
        foreach (Beat beat in game.beats) {
            beat.RefreshMistakeWeight();
        }
    }

    public void PrepareMusic() {
        if (songsUsed == null) {
            return;
        }
        foreach (string song in songsUsed) {
            Singleton<AudioManager>.Instance.FindOrLoadAudioClip("Music/" + song);
        }
    }

    public void PlayMusic(string song) {
        conductor.previousSong = conductor.currentSong;
        conductor.currentSong = conductor.PlaySong(song, musicGroup, 1f, 0f, false, 1f);
    }

    public void FadeOutMusic(float duration = 0.5f) {
        // The previous song's tweens are killed first so an older fade cannot replace this one.
        // The previous source is stopped once its fade finishes.
        conductor.previousSong?.DOKill();
        conductor.previousSong?.DOFade(0f, duration).OnComplete(() => {
            conductor.previousSong?.Stop();
        });
        // The current song can only be stopped once it exists. The previous-song fade above still
        // runs.
        if (conductor.currentSong == null) {
            printesw($"Trying to fadeout music but audiosource is null: {GetType()}");
            return;
        }
        conductor.StopSong(duration);
    }

    public void print(object message) {
        MonoBehaviour.print(message);
    }

    public bool IsPassingRank(Rank rank) {
        return game.mistakesManager.mistakes <= rankLowerBounds[(int)rank];
    }

    public void SetRankMargin(string rankStr, int margin) {
        Rank rank = Rank.FromString(rankStr[0].ToString());
        if (rank != Rank.F && rank != Rank.S) {
            // F and S are not changed, since S means zero mistakes and F means everything above
            // the D bound.
            game.currentLevel.rankLowerBounds[(int)rank] = margin;
        }
    }

    public Rank GetRankFromMistakes() {
        float mistakes = game.mistakesManager.mistakes;
        float[] bounds = game.currentLevel.rankLowerBounds;
        Rank rank = Rank.F;
        // S is given only at exactly zero mistakes. Otherwise the first bound from index 4 down to
        // 1 that the mistakes do not exceed picks A, B, C or D. Anything above bounds[1] stays F.
        if (mistakes == 0f) {
            rank = Rank.S;
        } else if (mistakes <= bounds[4]) {
            rank = Rank.A;
        } else if (mistakes <= bounds[3]) {
            rank = Rank.B;
        } else if (mistakes <= bounds[2]) {
            rank = Rank.C;
        } else if (mistakes <= bounds[1]) {
            rank = Rank.D;
        }
        bool plus = false;
        bool minus = false;
        // Hard defibrillator mode for every active player always gives a plus.
        if (GC.twoPlayerMode && scnGame.p1DefibMode == DefibMode.Hard && scnGame.p2DefibMode == DefibMode.Hard || !GC.twoPlayerMode && scnGame.p1DefibMode == DefibMode.Hard) {
            plus = true;
        } else {
            List<float> hitTimes = new List<float>(scnGame.p1HitTimes);
            if (GC.twoPlayerMode) {
                hitTimes.AddRange(scnGame.p2HitTimes);
            }
            // A hit time under 0.04 counts as accurate. More than half accurate gives a plus.
            // Otherwise, more than half over 0.08 gives a minus. For example, 10 hits with 6 under
            // 0.04 give a plus. No hits at all also give a plus.
            int accurateHits = hitTimes.Count(h => h < 0.04f);
            plus = hitTimes.Count == 0 || accurateHits > hitTimes.Count / 2;
            if (!plus) {
                minus = hitTimes.Count(h => h > 0.08f) > hitTimes.Count / 2;
            }
        }
        if (plus) {
            rank = rank.ToPlus();
        } else if (minus) {
            rank = rank.ToMinus();
        }
        return rank;
    }

    public void BeatShake() {
        RDUtils.Shake(tkCam, 3, 2);
    }

    public void SetUpFlashMarginFeedback(RowType rowType = RowType.Classic, float lengthInCrotchets = 1f, bool flash = false) {
        game.currentLevel.flashTextEnabled = true;
        eohMarginEarly = scrExecuteOnHit.AddWithRow((int row) => {
            Vfx.FlashText(RDString.Get("status.early"), lengthInCrotchets, 1f, flash, row);
        }, HitType.EarlyOnly, true, false, -1, false);
        eohMarginLate = scrExecuteOnHit.AddWithRow((int row) => {
            Vfx.FlashText(RDString.Get("status.late"), lengthInCrotchets, 1f, flash, row);
        }, HitType.LateOnly, true, false, -1, false);
        eohMarginCompleteMiss = scrExecuteOnHit.AddWithRow((int row) => {
            // The first complete miss on a classic row shows "late". Later ones show the
            // seventh-beat message, because hasWarnedMargin stays set.
            string key = rowType == RowType.Classic && hasWarnedMargin ? "seventhBeat" : "late";
            Vfx.FlashText(RDString.Get("status." + key), lengthInCrotchets, 1f, flash, row);
            hasWarnedMargin = true;
        }, HitType.MissCompletely, true, false, -1, false);
        eohMarginPerfect = scrExecuteOnHit.AddWithRow((int row) => {
            Vfx.FlashText(RDString.Get("status.perfect"), lengthInCrotchets, 1f, flash, row);
        }, HitType.Hit, true, false, -1, false);
    }

    public void MarginFlashFeedback(bool active, bool keepCompleteMiss = false) {
        if (eohMarginEarly != null) {
            eohMarginEarly.isActive = active;
        }
        if (eohMarginLate != null) {
            eohMarginLate.isActive = active;
        }
        if (eohMarginPerfect != null) {
            eohMarginPerfect.isActive = active;
        }
        // keepCompleteMiss leaves the complete-miss feedback as it was while the others toggle.
        if (eohMarginCompleteMiss != null && !keepCompleteMiss) {
            eohMarginCompleteMiss.isActive = active;
        }
    }

    public T LoadLevelAsset<T>() where T : Component {
        string assetName = typeof(T).Name;
        // The prefab must sit at Levels/<TypeName>/<TypeName> in Resources.
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(LevelAssetPath + assetName + "/" + assetName), gm.parentContainer).GetComponent<T>();
    }

    public GameObject LoadLevelAsset(string name) {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(LevelAssetPath + name), gm.parentContainer);
    }

    public GameObject LoadPublicPrefab(string name) {
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(PublicPrefabPath + name), gm.parentContainer);
    }

    #region Visual Effects
    private bool usingBrightness, usingContrast, usingSaturation;
    private Tween? tileXTween;
    private Tween? tileYTween;
    private Tween? scrollXTween;
    private Tween? scrollYTween;
    private Tween? hueShiftTween;
    private Tween? brightnessTween;
    private Tween? contrastTween;
    private Tween? saturationTween;

    private Tween? fisheyeTween;

    public void ShowThemeBackgrounds(RDTheme theme, int room = 0, bool disableEffects = true, bool hideOtherBackgrounds = true, bool affectRowContainers = true, bool firstRowOnFloorHack = false, bool paintRows = true, int variant = 0) {
        game.rooms[room].ShowThemeBackgrounds(theme, disableEffects, hideOtherBackgrounds, affectRowContainers, firstRowOnFloorHack, paintRows, variant);
    }

    public void PreloadTheme(RDTheme theme, int room = 0, int variant = 0) {
        game.rooms[room].PreloadTheme(theme, variant);
    }

    public void AddThemeFX(RDThemeFX fx, int room = 0, float floatX = -999f, float floatY = -999f, float effectIntensity = -999f, float duration = -999f, Ease ease = Ease.Linear, Color color = default) {
        if (room == -1) {
            // A duration of 0 or the -999 default applies the effect at once. Any other value
            // tweens it.
            bool hasDuration = !(duration == 0f || duration == -999f);
            RDCamera camera = Vfx.GetCamera(-1);
            switch (fx) {
                case RDThemeFX.Noise:
                    Vfx.fxNoise.visible = true;
                    break;
                case RDThemeFX.GlitchObstruction:
                    Vfx.fxGlitch.visible = true;
                    break;
                case RDThemeFX.Tile2:
                    Vfx.SetTileScreen(new Vector2(2f, 2f));
                    break;
                case RDThemeFX.Tile3:
                    Vfx.SetTileScreen(new Vector2(3f, 3f));
                    break;
                case RDThemeFX.Tile4:
                    Vfx.SetTileScreen(new Vector2(4f, 4f));
                    break;
                case RDThemeFX.TileN:
                    // Earlier tweens are killed first so an older, longer tween cannot overwrite
                    // the new target.
                    tileXTween?.Kill();
                    tileYTween?.Kill();
                    if (hasDuration) {
                        RDImageEffectTile tile0 = RDUtils.GetOrAddComponent<RDImageEffectTile>(camera);
                        // OnComplete writes the exact target so the final value does not depend on
                        // the last tween step.
                        tileXTween = DOTween.To(() => tile0.tileX, x => tile0.tileX = x, floatX, duration).SetEase(ease).OnComplete(() => {
                            tile0.tileX = floatX;
                        });
                        tileYTween = DOTween.To(() => tile0.tileY, y => tile0.tileY = y, floatY, duration).SetEase(ease).OnComplete(() => {
                            tile0.tileY = floatY;
                        }).OnUpdate(() => {
                            tile0.UpdateState();
                        });
                    } else {
                        Vfx.SetTileScreen(new Vector2(floatX, floatY));
                    }
                    break;
                case RDThemeFX.BlackAndWhite:
                    camera.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = true;
                    break;
                case RDThemeFX.Sepia:
                    camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = true;
                    break;
                case RDThemeFX.CustomScreenScroll:
                    CameraFilterPack_TV_VHS vhs5 = RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(camera);
                    vhs5.enabled = true;
                    vhs5.VHSEffectDisabled = 1;
                    scrollXTween?.Kill();
                    scrollYTween?.Kill();
                    // Scroll speeds are the given values divided by 10. For example, floatX 5
                    // gives CalibrageX 0.5.
                    float speedX = floatX / 10f;
                    float speedY = floatY / 10f;
                    if (hasDuration) {
                        scrollYTween = DOTween.To(() => vhs5.Calibrage, y => vhs5.Calibrage = y, speedY, duration).SetEase(ease).OnComplete(() => {
                            vhs5.Calibrage = speedY;
                        });
                        scrollXTween = DOTween.To(() => vhs5.CalibrageX, x => vhs5.CalibrageX = x, speedX, duration).SetEase(ease).OnComplete(() => {
                            vhs5.CalibrageX = speedX;
                        });
                    } else {
                        vhs5.Calibrage = speedY;
                        vhs5.CalibrageX = speedX;
                    }
                    break;
                case RDThemeFX.HallOfMirrors:
                    camera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
                    break;
                case RDThemeFX.HueShift:
                    RDHueShiftDupe hueShift = RDUtils.GetOrAddComponent<RDHueShiftDupe>(camera);
                    hueShift.enabled = true;
                    hueShiftTween?.Kill();
                    if (hasDuration) {
                        hueShiftTween = DOTween.To(() => hueShift.Hue, x => hueShift.Hue = x, effectIntensity, duration).SetEase(ease).OnComplete(() => {
                            hueShift.Hue = effectIntensity;
                        });
                    } else {
                        hueShift.Hue = effectIntensity;
                    }
                    break;
                case RDThemeFX.Brightness:
                    CameraFilterPack_Color_BrightContrastSaturation bri = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    bri.enabled = true;
                    usingBrightness = true;
                    brightnessTween?.Kill();
                    if (hasDuration) {
                        brightnessTween = DOTween.To(() => bri.Brightness, x => bri.Brightness = x, effectIntensity, duration).SetEase(ease).OnComplete(() => {
                            bri.Brightness = effectIntensity;
                        });
                    } else {
                        bri.Brightness = effectIntensity;
                    }
                    break;
                case RDThemeFX.Contrast:
                    CameraFilterPack_Color_BrightContrastSaturation con = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    con.enabled = true;
                    usingContrast = true;
                    contrastTween?.Kill();
                    if (hasDuration) {
                        contrastTween = DOTween.To(() => con.Contrast, x => con.Contrast = x, effectIntensity, duration).SetEase(ease).OnComplete(() => {
                            con.Contrast = effectIntensity;
                        });
                    } else {
                        con.Contrast = effectIntensity;
                    }
                    break;
                case RDThemeFX.Saturation:
                    CameraFilterPack_Color_BrightContrastSaturation sat = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    sat.enabled = true;
                    usingSaturation = true;
                    saturationTween?.Kill();
                    if (hasDuration) {
                        saturationTween = DOTween.To(() => sat.Saturation, x => sat.Saturation = x, effectIntensity, duration).SetEase(ease).OnComplete(() => {
                            sat.Saturation = effectIntensity;
                        });
                    } else {
                        sat.Saturation = effectIntensity;
                    }
                    break;
                case RDThemeFX.Fisheye:
                    CameraFilterPack_Distortion_FishEye fish = RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_FishEye>(camera);
                    // This maps intensity -1..1 onto distortion 0..1. For example, 0 gives 0.5.
                    var fishIntensity = effectIntensity * 0.5f + 0.5f;
                    fish.enabled = true;
                    fisheyeTween?.Kill();
                    if (hasDuration) {
                        fisheyeTween = DOTween.To(() => fish.ChangeDistortion, x => fish.ChangeDistortion = x, fishIntensity, duration).SetEase(ease).OnComplete(() => {
                            fish.ChangeDistortion = fishIntensity;
                        });
                    } else {
                        // The instant path sets both Distortion and ChangeDistortion. The tween
                        // only moves ChangeDistortion.
                        fish.Distortion = fishIntensity;
                        fish.ChangeDistortion = fishIntensity;
                    }
                    break;
            }
        } else {
            game.rooms[room].AddThemeFX(fx, floatX, floatY, effectIntensity, duration, ease, color);
        }
    }

    public void DisableThemeFX(RDThemeFX fx, int room = 0) {
        if (room == -1) {
            RDCamera camera = Vfx.GetCamera(-1);
            switch (fx) {
                case RDThemeFX.Noise:
                    Vfx.fxNoise.visible = false;
                    break;
                case RDThemeFX.GlitchObstruction:
                    Vfx.fxGlitch.visible = false;
                    break;
                case RDThemeFX.Tile2:
                case RDThemeFX.Tile3:
                case RDThemeFX.Tile4:
                case RDThemeFX.TileN:
                    Vfx.SetTileScreen(new Vector2(1f, 1f));
                    break;
                case RDThemeFX.BlackAndWhite:
                    camera.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = false;
                    break;
                case RDThemeFX.Sepia:
                    camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = false;
                    break;
                case RDThemeFX.HallOfMirrors:
                    camera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                    break;
                case RDThemeFX.HueShift:
                    RDHueShiftDupe hueShift = RDUtils.GetOrAddComponent<RDHueShiftDupe>(camera);
                    hueShift.enabled = false;
                    break;
                case RDThemeFX.Brightness:
                    CameraFilterPack_Color_BrightContrastSaturation bri = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    // A value of 1 is the neutral setting for each of these three properties.
                    bri.Brightness = 1;
                    usingBrightness = false;
                    // Brightness, contrast and saturation share one component. It is disabled only
                    // when none of the three is still in use.
                    TryDisableBrightnessContrastSaturation();
                    break;
                case RDThemeFX.Contrast:
                    CameraFilterPack_Color_BrightContrastSaturation con = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    con.Contrast = 1;
                    usingContrast = false;
                    TryDisableBrightnessContrastSaturation();
                    break;
                case RDThemeFX.Saturation:
                    CameraFilterPack_Color_BrightContrastSaturation sat = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
                    sat.Saturation = 1;
                    usingSaturation = false;
                    TryDisableBrightnessContrastSaturation();
                    break;
                case RDThemeFX.Fisheye:
                    CameraFilterPack_Distortion_FishEye fish = RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_FishEye>(camera);
                    fish.enabled = false;
                    break;
            }
        } else {
            game.rooms[room].DisableThemeFX(fx);
        }
    }

    /// <summary>
    /// This only turns the shared component off. The values were already reset by the caller.
    /// </summary>
    private void TryDisableBrightnessContrastSaturation() {
        if (!usingBrightness && !usingContrast && !usingSaturation) {
            CameraFilterPack_Color_BrightContrastSaturation bri = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(Vfx.GetCamera(-1));
            bri.enabled = false;
        }
    }
    #endregion

    /// <summary>
    /// Fet the rank description from the localization data using the levelname as the base key.
    /// </summary>
    /// <param name="levelName">The key for the current level.</param>
    public void SetRankDescriptionsFromLocalizationData(string levelName) {
        // The check uses only the ".F" key. If it exists, the other five keys are read without
        // checking.
        RDString.GetWithCheck(levelName + ".F", out bool keyExists);
        if (!keyExists) {
            printe("description not found for level: " + levelName);
            return;
        }
        // The order is F, D, C, B, A, S, matching the rank indices used by rankLowerBounds.
        rankDescriptions = new string[] {
            RDString.Get(levelName + ".F"),
            RDString.Get(levelName + ".D"),
            RDString.Get(levelName + ".C"),
            RDString.Get(levelName + ".B"),
            RDString.Get(levelName + ".A"),
            RDString.Get(levelName + ".S"),
        };
    }

    /// <summary>
    /// Wrapper for "game.OffBeat" method.
    /// </summary>
    public void OffBeat(int i) {
        game.OffBeat(i);
        if (GC.twoPlayerMode) {
            // In two-player mode, each beat id has a twin at id + shadowIdBeatOffset, and both are
            // switched together.
            game.OffBeat(i + game.shadowIdBeatOffset);
        }
    }

    /// <summary>
    /// Wrapper for "game.OnBeat" method.
    /// </summary>
    public void OnBeat(int id) {
        game.beatAlarm[id] = true;
        if (GC.twoPlayerMode) {
            game.beatAlarm[id + game.shadowIdBeatOffset] = true;
        }
    }

    /// <summary>
    /// Wrapper for "game.AddBeat" method.
    /// </summary>
    public void AddBeat(int rowID, float startBeat, float tick = 999f, SwingBeatType beatType = SwingBeatType.Normal, float customSwing = 0f, float holdTime = 0f) {
        game.AddBeat(rowID, startBeat, tick, beatType, customSwing, holdTime);
        // The shadow or host row gets the same beat when one is linked (-1 means none).
        if (GC.twoPlayerMode && rows[rowID].shadowOrHostID != -1) {
            game.AddBeat(rows[rowID].shadowOrHostID, startBeat, tick, beatType, customSwing, holdTime);
        }
    }

    /// <summary>
    /// Wrapper for "game.AddBeatOneshot" method.
    /// </summary>
    public (BeatOneshot main, BeatOneshot? shadow) AddBeatOneshot(int rowID, float startBeat, float tick = 999f, OneshotPulseType pulseType = OneshotPulseType.Wave, string customHitSound = "", float delay = 0f, float delayBeatOffset = 0, float visualFreezeBeatOverride = 0f, int subdivCount = 1, int subdivIndex = 0, bool isBurnshot = false, float holdDuration = 0, float holdCueOffset = 0) {
        BeatOneshot mainSide = game.AddBeatOneshot(rowID, startBeat, tick, pulseType, customHitSound, delay, delayBeatOffset, visualFreezeBeatOverride, subdivCount, subdivIndex, isBurnshot, holdDuration, holdCueOffset);
        BeatOneshot? shadowSide = null;
        // Oneshots and classic beats are only duplicated for the Individualistic shadow style.
        // AddBeat above duplicates for any style.
        if (GC.twoPlayerMode && game.shadowRowStyle == ShadowRowStyle.Individualistic && rows[rowID].shadowOrHostID != -1) {
            shadowSide = game.AddBeatOneshot(rows[rowID].shadowOrHostID, startBeat, tick, pulseType, customHitSound, delay, delayBeatOffset, visualFreezeBeatOverride, subdivCount, subdivIndex, isBurnshot, holdDuration, holdCueOffset);
        }
        return (mainSide, shadowSide);
    }

    /// <summary>
    /// Wrapper for "game.OnBeatClassic" method.
    /// </summary>
    public void OnBeatClassic(int i, int rowID, float startBeat, float tick = 999f, int cycleFreq = 1, SwingBeatType beatType = SwingBeatType.Normal, bool offOtherBeats = false, float customSwing = 0f) {
        game.OnBeatClassic(i, rowID, startBeat, tick, cycleFreq, beatType, offOtherBeats, customSwing);
        if (GC.twoPlayerMode && game.shadowRowStyle == ShadowRowStyle.Individualistic && rows[rowID].shadowOrHostID != -1) {
            game.OnBeatClassic(i + game.shadowIdBeatOffset, rows[rowID].shadowOrHostID, startBeat, tick, cycleFreq, beatType, offOtherBeats, customSwing);
        }
    }

    /// <summary>
    /// Changes the volume of a song to be played by the TriggerMusicClass command.
    /// </summary>
    /// <param name="name">The name of the song you wish to change the volume of.</param>
    /// <param name="volume">The volume to change. You can use decimals (0-1).</param>
    /// <param name="duration">The duration to change the song in seconds. Defaults to 1.</param>
    public void SongVol(string name, float volume = 1f, float duration = 1f) {
        string audioName = "Audio Source (" + name + ")";

        // This searches every loaded GameObject, including inactive ones, by the exact name "Audio
        // Source (<name>)".
        GameObject[] audioGameObjects = Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.name == audioName).ToArray();

        if(audioGameObjects.Length == 0) {
            printe("AudioSource " + audioName + " GameObject not found");
            return;
        }

        foreach (GameObject audioGameObject in audioGameObjects) {
            if(audioGameObject.TryGetComponent(out AudioSource source)) {
                // The current song goes through the conductor. Other sources are faded directly,
                // scaled by GlobalSongVolume.
                if(source == conductor.currentSong) {
                    conductor.FadeSong(volume, duration);
                } else {
                    source.DOFade(volume * scrConductor.GlobalSongVolume, duration);
                }
            }
        }
    }

    /// <summary>
    /// Changes the volume of the current song playing.
    /// </summary>
    /// <param name="volume">The volume to change. You can use decimals (0-1).</param>
    /// <param name="duration">The duration to change the song in seconds. Defaults to 1.</param>
    public void CurrentSongVol(float volume = 1f, float duration = 1f) {
        if (conductor.currentSong != null) {
            printem("current song audioSource clip: " + conductor.currentSong.clip.name);
            // A volume of 0 or less stops the song over the duration instead of fading it to
            // silence.
            if(volume <= 0) {
                StopSong(duration);
                return;
            }
            conductor.FadeSong(volume, duration);
        }
    }

    /// <summary>
    /// Changes the volume of the previous song that was playing.
    /// </summary>
    /// <param name="volume">The volume to change. You can use decimals (0-1).</param>
    /// <param name="duration">The duration to change the song in seconds. Defaults to 1.</param>
    public void PreviousSongVol(float volume = 1f, float duration = 1f) {
        if (conductor.previousSong != null) {
            printem("previous song audioSource clip: " + conductor.previousSong.clip.name);
            conductor.previousSong.DOFade(volume * scrConductor.GlobalSongVolume, duration);
        } else {
            printem("previous song not found!!");
        }
    }

    /// <summary>
    /// Stops the current song playing. Must provide duration.
    /// </summary>
    /// <param name="duration">The duration to stop the song in seconds.</param>
    public void StopSong(float duration) {
        conductor.StopSong(duration);
    }
    public void StopCurrentSong(float duration) => StopSong(duration);
    public void StopAmbiences(float duration) {
        foreach (var item in game.rooms) {
            item.currentEnvironment?.StopAmbiences(duration);
        }
    }

    public void StartAmbiences(float duration) {
        foreach (var item in game.rooms) {
            item.currentEnvironment?.StartAmbiences(duration);
        }
    }

    /// <summary>
    /// Set a row as a shadow row.
    /// </summary>
    /// <param name="target">The target shadow row's index.</param>
    /// <param name="source">The source client row's index.</param>
    public void SetShadowRow(int target, int source) {
        rows[target].isShadow = true;
        // With the Individualistic style, the source row stores the link to its shadow. Otherwise
        // the shadow row stores the link to its host.
        if (game.shadowRowStyle == ShadowRowStyle.Individualistic) {
            rows[source].shadowOrHostID = target;
        } else {
            rows[target].shadowOrHostID = source;
        }
        if (editor != null) {
            editor.tabSection_rows.UpdateUI();
        }
    }

    /// <summary>
    /// Unset a row as a shadow row.
    /// </summary>
    /// <param name="target">The target shadow row's index.</param>
    /// <param name="source">The source client row's index.</param>
    public void UnsetShadowRow(int target, int source) {
        rows[target].isShadow = false;
        if (game.shadowRowStyle == ShadowRowStyle.Individualistic) {
            rows[source].shadowOrHostID = -1;
        } else {
            rows[target].shadowOrHostID = -1;
        }
        if (editor != null) {
            editor.tabSection_rows.UpdateUI();
        }
    }

    /// <summary>
    /// Clumsiness -2..2 maps to CPU timing offsets of -0.4, -0.2, 0, 0.08 and 0.2. Any other value
    /// resets to 0.
    /// </summary>
    public void SetClumsyRow(int target, int clumsiness) {
        scrPlayerbox box = rows[target].playerBox;
        switch (clumsiness) {
            case -2:
                box.clumsyCPUTiming = -0.4f;
                break;
            case -1:
                box.clumsyCPUTiming = -0.2f;
                break;
            case 0:
                box.clumsyCPUTiming = 0;
                break;
            case 1:
                box.clumsyCPUTiming = 0.08f;
                break;
            case 2:
                box.clumsyCPUTiming = 0.2f;
                break;
            default:
                box.clumsyCPUTiming = 0;
                break;
        }
    }

    /// <summary>
    /// Returns if, given the background event context and what the event is trying to target, if the target row should get the beats or not.
    /// </summary>
    public bool RowGetsBeat(int originalRow, int rowID, string tag) {
        Row targetRow = game.rows[rowID];
        if (targetRow == null) {
            return false;
        }
        bool isSameRow = rowID == originalRow;
        bool isShadowOfRow = targetRow.isShadow && targetRow.shadowOrHostID == originalRow;
        // "[mimic]" gives beats to the shadow rows of the original row, and to the original row
        // only when no row shadows it. "[nomimic]" gives them only to the original row.
        tag = tag ?? "";
        if (tag.Contains("[mimic]")) {
            // If no others are mimicking row, mimic the row
            bool otherRowsMimicking = game.rows.Any(r => r.isShadow && r.shadowOrHostID == originalRow);
            return isShadowOfRow || (isSameRow && !otherRowsMimicking);
        } else if (tag.Contains("[nomimic]")) {
            // Only get the beats raw
            return isSameRow;
        } else {
            // Always include the main row and include the shadow row if it's of the current row (it'll default to the main row if the current row isn't a shadow row)
            return isSameRow || isShadowOfRow;
        }
    }


    #region Kaleidoscopes
    /// <summary>
    /// Sets the kaleidoscope's color.<br/>
    /// This function does nothing if the room's kaleidoscope isn't activated.
    /// </summary>
    /// <param name="room">The room to edit the kaleidoscope for.</param>
    /// <param name="r1">Color A's red amount</param>
    /// <param name="g1">Color A's green amount</param>
    /// <param name="b1">Color A's blue amount</param>
    /// <param name="r2">Color B's red amount</param>
    /// <param name="g2">Color B's green amount</param>
    /// <param name="b2">Color B's blue amount</param>
    public void SetKaleidoscopeColor(int room, float r1, float g1, float b1, float r2, float g2, float b2) {
        RDKaleidoscope kal = game.rooms[room].kaleidoscope;
        kal.colorA = new Color(r1, g1, b1, 1);
        kal.colorB = new Color(r2, g2, b2, 1);
    }
    /// <summary>
    /// Syncs the seed of the target kaleidoscope with the seed of another.<br/>
    /// This does nothing if either room has it's kaleidoscope disabled.
    /// </summary>
    /// <param name="targetRoom">The room to edit the kaleidoscope for.</param>
    /// <param name="otherRoom">The room to sync the seed with.</param>
    public void SyncKaleidoscopes(int targetRoom, int otherRoom) {
        RDKaleidoscope target = game.rooms[targetRoom].kaleidoscope;
        RDKaleidoscope other = game.rooms[otherRoom].kaleidoscope;
        if (target != null && target.gameObject.activeSelf &&
            other != null && other.gameObject.activeSelf) {
            target.SyncSeed(other);
        }
    }
    /// <summary>
    /// Sets the kaleidoscope's repeat amount.<br/>
    /// This function does nothing if the room's kaleidoscope isn't activated.
    /// </summary>
    /// <param name="room">The room to edit the kaleidoscope for.</param>
    /// <param name="repeat">The new repeat value</param>
    public void SetKaleidoscopeRepeat(int room, int repeat) {
        game.rooms[room].kaleidoscope.SetRepeat(repeat);
    }
    /// <summary>
    /// Tweens the kaleidoscope's offset.<br/>
    /// This function does nothing if the room's kaleidoscope isn't activated.
    /// </summary>
    /// <param name="room">The room to edit the kaleidoscope for.</param>
    /// <param name="offset">The target offset value in degrees.</param>
    /// <param name="durationBeats">The duration in beats for the tween to last.</param>
    /// <param name="easeStr">The ease to apply to the tween (Linear, InQuad, etc).</param>
    public void SetKaleidoscopeOffset(int room, float offset, float durationBeats, string easeStr) {
        // Enum.Parse throws on an unknown ease name instead of falling back.
        Ease ease = Enum.Parse<Ease>(easeStr);
        game.rooms[room].kaleidoscope.SetOffset(offset, durationBeats, ease);
    }
    /// <summary>
    /// Tweens the kaleidoscope's roll (speed of the offset).<br/>
    /// This function does nothing if the room's kaleidoscope isn't activated.
    /// </summary>
    /// <param name="room">The room to edit the kaleidoscope for.</param>
    /// <param name="roll">The target roll value in degrees.</param>
    /// <param name="durationBeats">The duration in beats for the tween to last.</param>
    /// <param name="easeStr">The ease to apply to the tween (Linear, InQuad, etc).</param>
    public void SetKaleidoscopeRoll(int room, float roll, float durationBeats, string easeStr) {
        Ease ease = Enum.Parse<Ease>(easeStr);
        game.rooms[room].kaleidoscope.SetRoll(roll, durationBeats, ease);
    }
    /// <summary>
    /// Sets the kaleidoscope's symmetry.<br/>
    /// This function does nothing if the room's kaleidoscope isn't activated.
    /// </summary>
    /// <param name="room">The room to edit the kaleidoscope for.</param>
    /// <param name="on">Whether or not symmetry should be on is desired</param>
    public void SetKaleidoscopeSymmetry(int room, bool on) {
        game.rooms[room].kaleidoscope.ToggleSymmetry(on);
    }
    #endregion

    #region Wavy Rows
    /// <summary>
    /// Sets the rows of the room, if they are wavy, speed at which they wave for.
    /// </summary>
    /// <param name="room">The room to edit the wavy rows for.</param>
    /// <param name="speed">The speed of the wave frequency</param>
    public void SetWavyRowsSpeed(int room, float speed){
        game.rooms[room].wavyRowsFrequency = speed;
    }
    /// <summary>
    /// Sets the rows of the room, if they are wavy, height at which they wave for.
    /// </summary>
    /// <param name="room">The room to edit the wavy rows for.</param>
    /// <param name="amplitude">The amplitude of the wave frequency</param>
    public void SetWavyRowsAmplitude(int room, float amplitude){
        game.rooms[room].wavyRowsAmplitude = amplitude;
    }
    #endregion
 
    #region Hands
    #region OnMultipleRooms
    /// <summary>
    /// Hide or show the hands in multiple rooms
    /// </summary>
    /// <param name="enableHand">Whether to hide or show the hand</param>
    /// <param name="instant">Whether the sliding should be instant, or animated</param>
    public void ToggleHands(bool enableHand, bool instant) {
        HandAction action = enableHand ? HandAction.Return : HandAction.Hide;
        // Animated toggles take 0.75 seconds. The left arm is toggled only in two-player mode.
        float seconds = instant ? 0f : 0.75f;
        game.handController0.rightArm.Toggle(action, seconds, GC.twoPlayerMode, true);
        if (GC.twoPlayerMode) {
            game.handController0.leftArm.Toggle(action, seconds, GC.twoPlayerMode, true);
        }
    }
    #endregion
    #region MethodsForAllHandsVariations
    /// <summary>
    /// Hide or show the hands in one room
    /// </summary>
    /// <param name="room">Which room's hands to hide or show</param>
    /// <param name="show">Whether to show or hide the hands</param>
    /// <param name="instant">Whether the sliding should be instant, or animated</param>
    public void ShowHandsInRoom(int room, bool show, bool instant) {
        game.GetHandControllerFromInt(room).Show(show, instant);
    }
    /// <summary>
    /// Sets hands to one of the character types in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    /// <param name="charName">One of these strings: "Ian", "Paige", "Politician", "Bishop", "Dog", "P1", "P2"</param>
    private void SetHandToChar(int room, bool rightHand, string charName) {
        scrHandController controller = room switch {
            1 => game.handController1,
            2 => game.handController2,
            3 => game.handController3,
            4 => game.handControllerOnTop,
            _ => game.handController0, // 0
        };
        RDArm arm = rightHand ? controller.rightArm : controller.leftArm;
        Character character;
        // "P1" and "P2" parse as players and use the player character. Any other name makes the
        // arm a CPU arm, and Enum.Parse throws if the name is not a Character.
        if (Enum.TryParse(charName, out arm.player)) {
            character = Character.Player;
        } else {
            arm.player = RDPlayer.CPU;
            character = Enum.Parse<Character>(charName);
        }
        arm.SetToCharacter(character);
    }
    /// <summary>
    /// Sets hands to Ian hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToIan(int room, bool rightHand) => SetHandToChar(room, rightHand, "Ian");
    /// <summary>
    /// Sets hands to Paige hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToPaige(int room, bool rightHand) => SetHandToChar(room, rightHand, "Paige");
    /// <summary>
    /// Sets hands to Politician hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToPolitician(int room, bool rightHand) => SetHandToChar(room, rightHand, "Politician");
    /// <summary>
    /// Sets hands to Player 1 hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToP1(int room, bool rightHand) => SetHandToChar(room, rightHand, "P1");
    /// <summary>
    /// Sets hands to Player 2 hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToP2(int room, bool rightHand) => SetHandToChar(room, rightHand, "P2");
    /// <summary>
    /// Sets hands to the hands of the current player in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="rightHand">True to set the right hand, false to set the left hand.</param>
    public void SetHandToPlayer(int room, bool rightHand) {
        // Swapping only counts in two-player mode.
        bool swapped = GC.twoPlayerMode && game.currentLevel.arePlayerInputsSwapped;
        // The right hand is P1 unless the inputs are swapped in two-player mode. For example, a
        // right hand with swapped inputs gets P2.
        SetHandToChar(room, rightHand, rightHand ^ swapped ? "P1" : "P2");
    }
    /// <summary>
    /// Sets the RGBA of the border of the hands in a room (Hopefully) correctly
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="r">1 for red, 0 for none</param>
    /// <param name="g">1 for green, 0 for none</param>
    /// <param name="b">1 for blue, 0 for none</param>
    /// <param name="a">For opacity</param>
    /// <param name="outline">Whether to draw an outline</param>
    public void SetHandsBorderColor(int room, float r, float g, float b, float a, int outline) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        RDArm left = controller.leftArm;
        RDArm right = controller.rightArm;
        var leftRange = left.allSprites.Except(left.dontOutline);
        var rightRange = right.allSprites.Except(right.dontOutline);
        var list = leftRange.Concat(rightRange);
        Color col = new Color(r, g, b, a);
        foreach (Entity ent in list) {
            ent.SetBorderColor(col, outline != 0);
        }
    }
    /// <summary>
    /// Sets the RGBA of the border of all the hands
    /// </summary>
    /// <param name="r">1 for red, 0 for none</param>
    /// <param name="g">1 for green, 0 for none</param>
    /// <param name="b">1 for blue, 0 for none</param>
    /// <param name="a">For opacity</param>
    /// <param name="outline">Whether to draw an outline</param>
    public void SetAllHandsBorderColor(float r, float g, float b, float a, int outline) {
        // just loop over all rooms
        for (int i = 0; i < 5; i++) {
            SetHandsBorderColor(i, r, g, b, a, outline);
        }
    }
    /// <summary>
    /// Sets the RGBA of the additive color of the hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="color">The additive color</param>
    public void SetHandsAdditiveColor(int room, Color color) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        RDArm left = controller.leftArm;
        RDArm right = controller.rightArm;
        // Button effects are left out so they keep their own color.
        var leftRange = left.allSprites.Except(new Entity[] { left.buttonEffect });
        var rightRange = right.allSprites.Except(new Entity[] { right.buttonEffect });
        var list = leftRange.Concat(rightRange);
        foreach (Entity ent in list) {
            ent.SetAdditiveColor(color);
        }
    }
    /// <summary>
    /// Sets the RGBA of the additive color of all the hands
    /// </summary>
    /// <param name="color">The additive color</param>
    public void SetAllHandsAdditiveColor(Color color) {
        // just loop over all rooms
        for (int i = 0; i < 4; i++) {
            SetHandsAdditiveColor(i, color);
        }
    }
    /// <summary>
    /// Sets the RGBA of the overlay color of the hands in a room
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="color">The overlay color</param>
    public void SetHandsOverlayColor(int room, Color color) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        RDArm left = controller.leftArm;
        RDArm right = controller.rightArm;
        var leftRange = left.allSprites.Except(new Entity[] { left.buttonEffect });
        var rightRange = right.allSprites.Except(new Entity[] { right.buttonEffect });
        var list = leftRange.Concat(rightRange);
        foreach (Entity ent in list) {
            ent.SetOverlayColor(color);
        }
    }
    /// <summary>
    /// Sets the RGBA of the overlay color of all the hands
    /// </summary>
    /// <param name="color">The overlay color</param>
    public void SetAllHandsOverlayColor(Color color) {
        // just loop over all rooms
        for (int i = 0; i < 4; i++) {
            SetHandsOverlayColor(i, color);
        }
    }
    /// <summary>
    /// Sets the RGBA of the overlay color of the hands in a room by injecting ints into floats
    /// </summary>
    /// <param name="room">The hands to modify</param>
    /// <param name="r">Red amount, from 0.0f to 1.0f</param>
    /// <param name="g">Green amount, from 0.0f to 1.0f</param>
    /// <param name="b">Blue amount, from 0.0f to 1.0f</param>
    /// <param name="a">Opacity, from 0.0f to 1.0f</param>
    public void TintHandsWithInts(int room, float r, float g, float b, float a) => SetHandsOverlayColor(room, new Color(r, g, b, a));
    /// <summary>
    /// Sets a hand as the CPU hand in a room
    /// </summary>
    /// <param name="roomIndex">The index of the room</param>
    /// <param name="rightHand">True if the right hand is the CPU hand, false if it's the left hand.</param>
    public void SetCPUHand(int roomIndex, bool rightHand) {
        scrHandController controller = game.GetHandControllerFromInt(roomIndex);
        controller.rightArmIsCPU = rightHand;
    }
    /// <summary>
    /// Sets which room, and which side of hands, are CPU only. Any room not mentioned here has its hands unable to be used by the CPU.<br/>
    /// Made for timelines so that each single room's hands can't be used by the CPU, only the hands you want.
    /// </summary>
    /// <param name="roomIndex">The index of the room</param>
    /// <param name="rightHand">Whether the right hand can be used by the CPU</param>
    /// <param name="leftHand">Whether the left hand can be used by the CPU</param>
    public void LimitCPUHandRoomTo(int roomIndex, bool rightHand, bool leftHand) {
        // Rooms 0 to 4 are covered, including the on-top controller (index 4). Every other room
        // gets both flags false.
        for (int i = 0; i <= 4; i++) {
            bool currentRoom = i == roomIndex;
            SetHandsCPUCanUse(i, currentRoom && rightHand, currentRoom && leftHand);
        }
    }
    /// <summary>
    /// Sets whether the CPU can use each hand in a room
    /// </summary>
    /// <param name="roomIndex">The index of the room</param>
    /// <param name="rightHand">Whether the right hand can be used by the CPU</param>
    /// <param name="leftHand">Whether the left hand can be used by the CPU</param>
    public void SetHandsCPUCanUse(int roomIndex, bool rightHand, bool leftHand) {
        scrHandController controller = game.GetHandControllerFromInt(roomIndex);
        controller.leftArm.cpuCanUse = leftHand;
        controller.rightArm.cpuCanUse = rightHand;
    }
    /// <summary>
    /// Sets whether the player can use each hand in a room
    /// </summary>
    /// <param name="roomIndex">The index of the room</param>
    /// <param name="rightHand">Whether the right hand can be used by the player</param>
    /// <param name="leftHand">Whether the left hand can be used by the player</param>
    public void SetHandsPlayersCanUse(int roomIndex, bool rightHand, bool leftHand) {
        scrHandController controller = game.GetHandControllerFromInt(roomIndex);
        controller.leftArm.playerCanUse = leftHand;
        controller.rightArm.playerCanUse = rightHand;
    }
    #endregion
    #region PerControllerHandMethods
    /// <summary>
    /// Hides the hands instantly of a controller.
    /// </summary>
    /// <param name="roomIndex">The index of the room to hide hands for.</param>
    public void HideHandsInstant(int roomIndex) {
        scrHandController controller = roomIndex switch {
            1 => game.handController1,
            2 => game.handController2,
            3 => game.handController3,
            4 => game.handControllerOnTop,
            _ => game.handController0,
        };
        controller.HideInstant();
    }
    /// <summary>
    /// Makes Player hands show up at an inputted position.
    /// </summary>
    /// <param name="room">Which hands to affect</param>
    /// <param name="p1">True for P1 hands, false for P2 hands</param>
    /// <param name="isShort">True for close to the top, false for close to the bottom</param>
    /// <param name="instant">True to not have the hands tween into view, false to have an animation of the hands sliding into view.</param>
    public void ShowPlayerHand(int room, bool p1, bool isShort, bool instant) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        HandUpdateType handUpdateType;
        if (p1) {
            handUpdateType = game.GetP1HandUpdateType(isShort);
        } else {
            handUpdateType = game.GetP2HandUpdateType(isShort);
        }
        controller.UpdateHandsPositions(handUpdateType, instant ? 0 : 1, false);
    }
    /// <summary>
    /// Short hands show up close to the top of the screen
    /// </summary>
    /// <param name="room">Which hands to show</param>
    /// <param name="rightHand">False for left hand, true for right hand</param>
    public void ShowShortHand(int room, bool rightHand) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        if (rightHand) {
            controller.UpdateHandsPositions(HandUpdateType.RightHandShort);
        } else {
            controller.UpdateHandsPositions(HandUpdateType.LeftHandShort);
        }
    }
    /// <summary>
    /// Hands join the background or leave the background
    /// </summary>
    /// <param name="room">Which room's hand controller to use</param>
    /// <param name="enable">False to separate, true to join with the background</param>
    public void AlignHandsWithRoom(int room, bool enable) {
        scrHandController controller = game.GetHandControllerFromInt(room);
        controller.ToggleAlignWithRoomComp(enable);
    }
    #endregion
    #endregion

    /// <summary>
    /// Summons the hands into the default position.<br/>
    /// Kind of buggy, should only be used if the hands aren't on the canvas. If they are, they'll lag behind the rest of the room and everyone will be sad.<br/>
    /// In a normal situation where the hands are not on the canvas, use this when the hands should move (the position of the room always applies)
    /// </summary>
    public void SummonHands() {
        game.handController0.SlideIn();
    }

    /// <summary>
    /// Pops up a warning to the user.
    /// Then goes to an inputted level, if the user accepts the warning.<br/>
    /// It will instantly exit the current level without any delay.
    /// </summary>
    /// <param name="level">The level to move to. It must be a string, not the Level enum. You can type the sceneName of the "LevelNumber" in "GC.levelMetadata[level]".</param>
    /// <param name="instantly">If true, skips the countdown upon entering the level</param>
    private void GoToLevelWithWarning(string level, bool instantly = false) {
        // This flag skips the countdown of the next level. It is set before the change of level,
        // so it applies even when the editor dialog is shown.
        if (instantly) {
            scnGame.forceNextTimeStartImmediately = true;
        }
        var callback = new TweenCallback(() => scnBase.GoToLevel(level, true));


        // In the editor the change only happens through the dialog, and the dialog appears only
        // for dev builds.
        if (editorMode) {
            if (RDBase.isDev) {
                editor.dialog.Show($"GoToLevel() has been called.\n<color=red>Unsaved changes will be lost!</color>", new[] { $"Go to {level}", "Cancel" }, (selectedOption) => {
                    if (selectedOption == 0) {
                        callback();
                    } else {
                        editor.dialog.Hide();
                    }
                });
            }
        } else {
            callback();
        }
    }

    /// <summary>
    /// Moves the player to an inputted level.<br/>
    /// It will instantly exit the current level without any delay.
    /// </summary>
    /// <param name="level">The level to move to. It must be a string, not the Level enum. You can type the sceneName of the "LevelNumber" in "GC.levelMetadata[level]".</param>
    public void GoToLevelInstantly(string level) {
        GoToLevelWithWarning(level, true);
    }

    /// <summary>
    /// Moves the player to an inputted level.<br/>
    /// It will exit the current level after the fadeout is finished.
    /// </summary>
    /// <param name="level">The level to move to. It must be a string, not the Level enum. You can type the sceneName of the "LevelNumber" in "GC.levelMetadata[level]".</param>
    public void GoToLevel(string level) {
        // Removes jitteriness in the level skipping
        Vfx.FadeOut();
        FadeOutMusic(0.5f);

        // The change of level waits one second, which is after the 0.5 s music fade above.
        Timer.Add(() => GoToLevelWithWarning(level), 1f);
    }
    #region Input

    public int buttonPressCount;
    public int i0;
    public int i1;
    public int i2;
    public int i3;
    public int i4;
    public int i5;
    public int i6;
    public int i7;
    public int i8;
    public int i9;
    public float f0;
    public float f1;
    public float f2;
    public float f3;
    public float f4;
    public float f5;
    public float f6;
    public float f7;
    public float f8;
    public float f9;
    public bool b0;
    public bool b1;
    public bool b2;
    public bool b3;
    public bool b4;
    public bool b5;
    public bool b6;
    public bool b7;
    public bool b8;
    public bool b9;
    private int buttonPressCountPrevious;
    public OffsetType lastHeldPress;
    public OffsetType lastHeldRelease;

    /// <summary>
    /// Determines whether a button (spacebar or keypad enter) was pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetButtonDown("AnyKey")</code>
    /// </summary>
    public bool buttonPress {
        get {
            // This is true once per increase of buttonPressCount, since reading it catches the
            // stored count up. Reading it twice in a frame gives false the second time. A count
            // that goes down never reports a press.
            if (buttonPressCount != buttonPressCountPrevious) {
                if (buttonPressCount > buttonPressCountPrevious) {
                    buttonPressCountPrevious = buttonPressCount;
                    return true;
                }
                return false;
            }
            return false;
        }
    }
    /// <summary>
    /// Determines whether the up key got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("W") || (Input.GetKeyDown("UpArrow")</code>
    /// </summary>
    public bool upPress => RDInput.upPress;
    /// <summary>
    /// Determines whether the down key got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("S") || (Input.GetKeyDown("DownArrow")</code>
    /// </summary>
    public bool downPress => RDInput.downPress;
    /// <summary>
    /// Determines whether the left key got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("A") || (Input.GetKeyDown("LeftArrow")</code>
    /// </summary>
    public bool leftPress => RDInput.leftPress;
    /// <summary>
    /// Determines whether the right key got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("D") || (Input.GetKeyDown("RightArrow")</code>
    /// </summary>
    public bool rightPress => RDInput.rightPress;

    /// <summary>
    /// Determines whether the up key is being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("W") || Input.GetKey("UpArrow")</code>
    /// </summary>
    public bool upIsPressed => RDInput.upIsPressed;
    /// <summary>
    /// Determines whether the down key is being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("S") || Input.GetKey("DownArrow")</code>
    /// </summary>
    public bool downIsPressed => RDInput.downIsPressed;
    /// <summary>
    /// Determines whether the left key is being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("A") || Input.GetKey("LeftArrow")</code>
    /// </summary>
    public bool leftIsPressed => RDInput.leftIsPressed;
    /// <summary>
    /// Determines whether the right key is being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("D") || Input.GetKey("RightArrow")</code>
    /// </summary>
    public bool rightIsPressed => RDInput.rightIsPressed;

    /// <summary>
    /// Determines whether the up key got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("W") || (Input.GetKeyUp("UpArrow")</code>
    /// </summary>
    public bool upRelease => RDInput.upRelease;
    /// <summary>
    /// Determines whether the down key got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("S") || (Input.GetKeyUp("DownArrow")</code>
    /// </summary>
    public bool downRelease => RDInput.downRelease;
    /// <summary>
    /// Determines whether the left key got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("A") || (Input.GetKeyUp("LeftArrow")</code>
    /// </summary>
    public bool leftRelease => RDInput.leftRelease;
    /// <summary>
    /// Determines whether the right key got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("D") || (Input.GetKeyUp("RightArrow")</code>
    /// </summary>
    public bool rightRelease => RDInput.rightRelease;

    public bool upReleased => RDInput.upRelease;
    public bool downReleased => RDInput.downRelease;
    public bool leftReleased => RDInput.leftRelease;
    public bool rightReleased => RDInput.rightRelease;

    /// <summary>
    /// Determines whether any player key got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("Z") || Input.GetKeyDown("X") || Input.GetKeyDown("N") || Input.GetKeyDown("M")</code>
    /// </summary>
    public bool anyPlayerPress => RDInput.anyPlayerPress;
    /// <summary>
    /// Determines whether the player 1 keys got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("Z") || Input.GetKeyDown("X")</code>
    /// </summary>
    public bool p1Press => RDInput.p1Press;
    /// <summary>
    /// Determines whether the player 2 keys got pressed this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyDown("N") || Input.GetKeyDown("M")</code>
    /// </summary>
    public bool p2Press => RDInput.p2Press;

    /// <summary>
    /// Determines whether the player 1 keys are being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("Z") || Input.GetKey("X")</code>
    /// </summary>
    public bool p1IsPressed => RDInput.p1IsPressed;
    /// <summary>
    /// Determines whether the player 2 keys are being held down.<br/>
    /// This property is equivalent to <code>Input.GetKey("N") || Input.GetKey("M")</code>
    /// </summary>
    public bool p2IsPressed => RDInput.p2IsPressed;

    /// <summary>
    /// Determines whether the player 1 keys got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("Z") || Input.GetKeyUp("X")</code>
    /// </summary>
    public bool p1Release => RDInput.p1Release;
    /// <summary>
    /// Determines whether the player 2 keys got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("N") || Input.GetKeyUp("M")</code>
    /// </summary>
    public bool p2Release => RDInput.p2Release;
    /// <summary>
    /// Determines whether the player 1 or 2 keys got released this frame.<br/>
    /// This property is equivalent to <code>Input.GetKeyUp("Z") || Input.GetKeyUp("X") || Input.GetKeyUp("N") || Input.GetKeyUp("M")</code>
    /// </summary>
    public bool anyPlayerRelease => RDInput.p1Release || RDInput.p2Release;

    /// <summary>
    /// Returns the state of Autoplay (Right Ctrl)<br/>
    ///
    /// If enabled, the player will be autoplayed, and always get perfects.
    /// </summary>
    public bool autoplay => RDClass.debugSettings.Auto;
    public bool isChineseVoice => RDString.voiceLanguage == SystemLanguage.Chinese;

    #endregion

    public bool arePlayerInputsSwapped => RDInput.persistenceSwapped;

    public float levelSpeed => RDTime.speed; // For setting levelSpeed in 2PS to cutscene-friendly values

    public object GetVariable(string str) {
        // Each leading '!' negates the result. For example, "!!b0" is b0 and "!b0" is not b0. The
        // literals "true" and "false" are handled without reflection.
        int beginningExclams = str.TakeWhile(c => c == '!').Count();
        str = str.Remove(0, beginningExclams);
        bool gottenVariableSupposedToBeWrong = beginningExclams % 2 == 1;
        if (str == "true") {
            return !gottenVariableSupposedToBeWrong;
        } else if (str == "false") {
            return gottenVariableSupposedToBeWrong;
        }
        Type levelType = typeof(LevelBase);
        object obj = this;
        // Fields are looked up before properties, by exact public name on LevelBase. Unknown names
        // give null. Negation applies only to bool values.
        object? variable = levelType.GetField(str)?.GetValue(obj) ?? levelType.GetProperty(str)?.GetValue(obj);
        if (variable is bool && gottenVariableSupposedToBeWrong) {
            variable = !(bool)variable;
        }
        return variable;
    }

    /// <summary>
    /// Allows for calculations in strings.<br/>
    /// "{seconds() * 10f + 0.1f}" -> "Seconds calculated and multiplied to become -> 21157.8359", etc etc etc
    /// </summary>
    public string EvaluateCurlyBracketsInString(string str) {
        // The braces are removed before evaluation. For example, "{f0 * 2}" evaluates "f0 * 2".
        string newStr = Regex.Replace(str, @"\{([^]]+?)\}", match => {
            string capture = match.Value;
            return EvalStringWithVariables(capture.Substring(1, capture.Length - 1 - 1)).ToString();
        }, RegexOptions.Singleline);
        return newStr;
    }

    /// <summary>
    /// Evaluates an input string by resolving variables inside it, checking\n
    /// it for special conditions like "Rand()", and then evaluating the\n
    /// resolved string as a math expression.\n
    /// \n
    /// Common uses: For constants such as Crotchets, MissesUntil2PLevels.\n
    /// Much slower than EvalString()!
    /// </summary>
    /// <param name="str">The string with variables inside, like "Rand(bpm)"</param>
    /// <returns>The evaluated input string with variables replaced with their values</returns>
    public object EvalStringWithVariables(string str) {
        Dictionary<string, string> variableCache = new Dictionary<string, string>();
        string newStr = ReplaceVarsWithValues(str, variableCache, out bool hasRandWrapper);

        object randomNum = EvalString(newStr);
        if (hasRandWrapper) {
            // The upper bound is exclusive for the int overload, so the result lies in 1..n. For
            // example, Rand(4) gives 1, 2, 3 or 4.
            randomNum = UnityEngine.Random.Range(1, (int)randomNum + 1);
        }
        return randomNum;
    }

    /// <summary>
    /// Evaluates a string with math equations inside like 1+(0.5*2), true|false, and ''Hello'' == 'Hello'
    /// </summary>
    /// <param name="str">The string with math equations or only variables inside</param>
    /// <returns>The calculated result of your mathematical string</returns>
    public object EvalString(string str) {
        return dt.Compute(str, "");
    }

    /// <summary>
    /// If the string contains the "Rand(" prefix, it is removeed and the suffix is removed.<br/>
    /// Otherwise, it returns null (nothing was removed).
    /// </summary>
    private string? RemoveRand(string str) {
        // The Rand( wrapper counts only at the very start of the string. All trailing ')' and
        // spaces are trimmed.
        if (str.Contains("Rand(") && str.IndexOf("Rand(") == 0) {
            str = str.Remove(0, 5);
            str = str.TrimEnd(')', ' ');
            return str;
        } else {
            return null;
        }
    }
    const string randPrefix = "Rand(";

    /// <summary>
    /// Replaces the variables in a string with their respective values.<br/>
    /// For example, "Rand(bpm)" -> ["Rand(240)", true], where bpm = 240, and true determines whether the surrounding text is "Rand()"
    /// </summary>
    /// <param name="str">The string to replace the variables in</param>
    /// <param name="variableCache">A cache to keep track of the variable values</param>
    /// <param name="hasRandWrapper">Returns true if the string was wrapped with a "Rand()" prefix and suffix.</param>
    public string ReplaceVarsWithValues(string str, Dictionary<string, string> variableCache, out bool hasRandWrapper) {
        hasRandWrapper = false;
        var containsRand = RemoveRand(str);
        if (containsRand != null) {
            hasRandWrapper = true;
            str = containsRand;
        }
        // Only names of two or more characters are replaced, so a single letter is left for the
        // expression evaluator. The DataTable keywords And, Or, Not and IIf are kept as written.
        string newStr = Regex.Replace(str, @"!*[a-zA-Z][a-zA-Z0-9]+", match => {
            string capture = match.Value;
            if (capture == "And" || capture == "Or" || capture == "Not" || capture == "IIf") {
                return capture;
            }
            // Each name is looked up once per evaluation and then read from the cache.
            if (!variableCache.TryGetValue(capture, out var replaceWith)) {
                replaceWith = GetVariable(capture).ToString();
                variableCache[capture] = replaceWith;
            }
            return replaceWith;
        }, RegexOptions.Singleline);
        return newStr;
    }

    /// <summary>
    /// This one DataTable is shared by every level and is used only for Compute.
    /// </summary>
    private static readonly DataTable dt = new();


    /// <summary>Sets the BPM of the level. Level must start at BPM 100.</summary>
    public void SetBPM(float bpm) {
        conductor.SetBPM(bpm);
    }
    /// <summary>The current BPM of the level</summary>
    public float bpm => conductor.bpm;
    public int crotchets => conductor.crotchetsPerBar;
    /// <summary>The volume of the music</summary>
    public float audioVolume => conductor.mainVolume;

    /// <summary>The amount of hit-perfects a player has obtained this level.</summary>
    public int numPerfectHits {
        get {
            return game.allHitOffsets.Where(a => a.offsetType == OffsetType.Perfect).Count();
        }
    }
    /// <summary>The amount of missed beats a player has missed this level.</summary>
    public int numMisses {
        get {
            return game.allHitOffsets.Where(a => a.offsetType != OffsetType.Perfect).Count();
        }
    }
    /// <summary>The amount of beats a player has hit early this level.</summary>
    public int numEarlyHits {
        get {
            return game.allHitOffsets.Where(a => a.offsetType == OffsetType.VeryEarly || a.offsetType == OffsetType.SlightlyEarly).Count();
        }
    }
    public int numLateHits {
        get {
            return game.allHitOffsets.Where(a => a.offsetType == OffsetType.VeryLate || a.offsetType == OffsetType.SlightlyLate).Count();
        }
    }
    public float numMistakes => game.mistakesManager.mistakes;
    public float numMistakesP1 => game.mistakesManager.mistakesP1;
    public float numMistakesP2 => game.mistakesManager.mistakesP2;
    /// <summary> The summed lateOffsets of a player during the level </summary>
    public float lateOffset => game.mistakesManager.lateOffsetsSum;
    public float lateOffsetP1 => game.mistakesManager.lateOffsetsSumP1;
    public float lateOffsetP2 => game.mistakesManager.lateOffsetsSumP2;
    /// <summary> The summed earlyOffsets of a player during the level </summary>
    public float earlyOffset => game.mistakesManager.earlyOffsetsSum;
    public float earlyOffsetP1 => game.mistakesManager.earlyOffsetsSumP1;
    public float earlyOffsetP2 => game.mistakesManager.earlyOffsetsSumP2;
    public float totalOffset => game.mistakesManager.totalOffsetsSum;
    public float totalOffsetP1 => game.mistakesManager.totalOffsetsSumP1;
    public float totalOffsetP2 => game.mistakesManager.totalOffsetsSumP2;
    /// <summary>
    /// An empty list gives 0 instead of throwing.
    /// </summary>
    public float lastOffsetP1 => game.mistakesManager.mistakeOffsetsListP1.DefaultIfEmpty(0f).Last();
    public float lastOffsetP2 => game.mistakesManager.mistakeOffsetsListP2.DefaultIfEmpty(0f).Last();
    public float hitMarginP1 => scnGame.GetHitMargin(RDPlayer.P1);
    public float hitMarginP2 => scnGame.GetHitMargin(RDPlayer.P2);


    /// <summary>
    /// Whether the player has gotten a "Just Could Not Imagine" experience. Conditions:<br/>
    /// - The player must have zero mistakes at the end of the level<br/>
    /// - The player's total offsets must be zero<br/>
    /// - The player can't be using autoplay<br/>
    /// <br/>
    /// Shortcut for: <code>totalOffset == 0 &amp;&amp; numMistakes == 0 &amp;&amp; !autoplay</code>
    /// </summary>
    public bool isZeroOffset => totalOffset == 0 && numMistakes == 0 && !autoplay;
    public bool isJCI => isZeroOffset;
    public bool detailedLevelResults => game.showAbsoluteOffsets;

    public int editorVersion => RDLevelData.currentVersion;
    public bool inEditor => game.editorMode;

    /// <summary>
    /// Records a mistake in the player's stats, and plays the communication lost sound.
    /// </summary>
    public void Mistake() {
        MistakeOrHealGeneric(1f, RDPlayer.BOTH, "MistakesParent");
    }
    /// <summary>
    /// Records a mistake in the player's stats, without playing any sound at all. <br/>
    /// Usually for interfacing with external mods (or the trigger animate mistake command). If you want to avoid playing the sound in a standard level, just pass a weight of 0 instead.
    /// </summary>
    public void MistakeSilent() {
        MistakeOrHealGeneric(1f, RDPlayer.BOTH);
    }

    /// <summary>
    /// Records a mistake or a heal in the player's stats (a mistake if the weight is 1, decreasing with weight).<br/>
    /// The sound choice evaluates to a communication lost sound if the weight is 0 or more, else the signal returned sound.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHeal(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.BOTH, "MistakesParent");
    }

    /// <summary>
    /// Records a mistake or a heal in the player 1's stats (a mistake if the weight is 1, decreasing with weight).<br/>
    /// The sound choice evaluates to a communication lost sound if the weight is 0 or more, else the signal returned sound.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHealP1(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.P1, "PlayerOneMistakes");
    }

    /// <summary>
    /// Records a mistake or a heal in the player 2's stats (a mistake if the weight is 1, decreasing with weight).<br/>
    /// The sound choice evaluates to a communication lost sound if the weight is 0 or more, else the signal returned sound.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHealP2(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.P2, "PlayerOneMistakes");
    }

    /// <summary>
    /// Records a mistake or a heal in the player's stats (a mistake if the weight is 1, decreasing with weight), with no sound at all.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHealSilent(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.BOTH);
    }

    /// <summary>
    /// Records a mistake or a heal in the player 1's stats (a mistake if the weight is 1, decreasing with weight), with no sound at all.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHealP1Silent(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.P1);
    }

    /// <summary>
    /// Records a mistake or a heal in the player 2's stats (a mistake if the weight is 1, decreasing with weight), with no sound at all.
    /// </summary>
    /// <param name="weight">The weight of this mistake (how much to increment player mistakes for).</param>
    public void MistakeOrHealP2Silent(float weight = 1f) {
        MistakeOrHealGeneric(weight, RDPlayer.P2);
    }

    /// <summary>
    /// Records a mistake or a heal in the player's stats (a mistake if the weight is 1, decreasing with weight), with no sound at all.
    /// </summary>
    private void MistakeOrHealGeneric(float weight, RDPlayer player, string? soundMixerPath = null) {
        // The border flashes when a sound group is given or the weight is positive. A negative
        // weight flashes as a heal.
        if (soundMixerPath != null || weight > 0) {
            game.FlashBorderFeedback(weight < 0);
        }
        // only play a sound if a sound mixer group to play it to is specified
        // only play the sound if the weight is positive
        if (soundMixerPath != null && weight >= 0) {
            scrConductor.PlayFeedback(GameSoundType.SmallMistake, volume: 1f, RDUtils.GetMixerGroup(soundMixerPath));
        }

        game.OnMistakeOrHeal(0f, weight, mistakeEntity: null, recordMistake: true, playerID: player);
    }

    public void DamageHeart(int row, float weight = 1f) {
        // Negative weights are ignored here, so healing goes through HealHeart.
        if (rows[row] == null || weight < 0f) {
            return;
        }
        game.rows[row].ent.CrackAdvance(weight);
    }

    public void HealHeart(int row, float weight = 1f) {
        if (rows[row] == null || weight < 0f) {
            return;
        }
        game.rows[row].ent.Heal(weight);
    }

    /// <summary>
    /// Flashes the border feedback for a hit.
    /// </summary>
    public void Hit() {
        game.FlashBorderFeedback(true);
    }

    /// <summary>
    /// Clears the mistakes recorded of the player.<br/>
    /// You can use this when calling onEnterLowHealth to allow for a chance to miss.
    /// </summary>
    public void ResetHitHistory() {
        foreach (List<scnGame.HitInfo> hitOffsetsList in game.rowsHitOffsets) {
            hitOffsetsList.Clear();
        }
        game.allHitOffsets.Clear();
        game.mistakesManager.ClearMistakes(RDPlayer.BOTH);
    }
    public void ResetHitHistoryP1() {
        foreach (List<scnGame.HitInfo> hitOffsetsList in game.rowsHitOffsets) {
            hitOffsetsList.Clear();
        }
        game.allHitOffsets.Clear();
        game.mistakesManager.ClearMistakes(RDPlayer.P1);
    }
    public void ResetHitHistoryP2() {
        foreach (List<scnGame.HitInfo> hitOffsetsList in game.rowsHitOffsets) {
            hitOffsetsList.Clear();
        }
        game.allHitOffsets.Clear();
        game.mistakesManager.ClearMistakes(RDPlayer.P2);
    }
    public void ClearMistakes() => ResetHitHistory();
    public void ClearMistakesP1() => ResetHitHistoryP1();
    public void ClearMistakesP2() => ResetHitHistoryP2();

    /// <summary>
    /// Sets whether the level is a cutscene that can be skipped. (Enter)
    /// </summary>
    public void SetCutsceneSkippable(bool cutscene) {
        if (cutscene) {
            game.gameState = GameState.CutsceneSkippable;
        } else {
            game.gameState = GameState.Handmode;
        }
    }
    public void SetSkippableLabelAnchor(string anchorStr) {
        TextAnchor anchor = Enum.Parse<TextAnchor>(anchorStr);
        rankscreen.SetSkippableLabelAnchor(anchor);
    }
    public void SetSkippableLabelAnchorCustom(string anchorStr, float x, float y) {
        TextAnchor anchor = Enum.Parse<TextAnchor>(anchorStr);
        Vector2 pos = new Vector2(x, y);
        rankscreen.SetSkippableLabelAnchor(anchor, pos);
    }

    public void SetSkippableLabelRoom(int room) {
        rankscreen.skippableTextRoom = room;
    }

    public void OneSongAtATime(bool ok) {
        conductor.oneSongAtATime = ok;
    }

    /* Control Song */
    // >> IT IS ESSENTIAL TO UNDERSTAND THESE PROPERTIES WHILE DEBUGGING <<
    // >> AND AFTER SOME TIMES THESE PROPERTIES ARE PRETTY UNIMPORTANT  <<
    //
    //  * barNumber - Refreshed at the END OF EVERY BAR, has the says the number of the bar the game *will now move on to*
    //  I strongly recommend you use barNumber wherever possible. If you don't have a reason not to, use barNumber
    //
    //  * barAndBeat.bar - Is the bar sent to Update(), refreshed on the Update() *before* the bar refresh
    //  That means that if the bar is changed this frame (aka the barNumber is different from the previous frame), the new value of the bar
    //  This means that if Update() is running the first frame of bar 5, barNumber is 4(but only until the singular newBarTime frame in which it switches to 5), barAndBeat.bar is 5
    //
    //  * currentBeat - Nothing about this one, it's accurate as any other beat property

    public int barNumber => conductor.barNumberUpdateOnBar; // Has the number of the bar immediately as it refreshes
    public int nextBarNumber => conductor.barNumberToGo; // Has the number of the bar that will play after the end of the current bar
    public int beatNumber => Mathf.FloorToInt(conductor.currentBeat); // The beat number, without the decimal part
    public float beatNumberFloat => conductor.currentBeat; // The beat number, *with* the decimal part

    /// <summary>Loads the bar <code>barNumber</code> bars next, relative to the current bar number.<br/>This is equivalent to <code>SetNextBar(barNumber + conductor.barNumberUpdateOnBar)</code> with safety.</summary>
    public void SetNextBarRelative(int barNumber) {
        if (conductor.isScrubbingRefreshOnBar) {
            return;
        }
        // The target bar is never below 1. The editor start bar is pulled back so playback can
        // reach the target.
        conductor.barNumberToGo = Mathf.Max(conductor.barNumberUpdateOnBar + barNumber, 1);
        if (scnEditor.instance != null) {
            scnEditor.instance.startBar = Mathf.Min(scnEditor.instance.startBar, conductor.barNumberToGo);
        }

        conductor.SetPlayStyle(PlayStyleChange.OnNextBar, true);
    }
    /// <summary>Loads the bar <code>barNumber</code> bars after the current bar.<br/>This is equivalent to <code>SetNextBar(barNumber + conductor.barNumberUpdateOnBar)</code>.</summary>
    public void SetNextBar(int barNumber) {
        if (conductor.isScrubbingRefreshOnBar) {
            return;
        }
        conductor.barNumberToGo = Mathf.Max(barNumber, 1);
        if (scnEditor.instance != null) {
            scnEditor.instance.startBar = Mathf.Min(scnEditor.instance.startBar, conductor.barNumberToGo);
        }
        conductor.SetPlayStyle(PlayStyleChange.OnNextBar, true);
    }
    /// <summary>Loads the bar <code>barNumber</code> immediately.<br/>The file is only loaded and this command pops up a logo for 1 second, but otherwise performance is big. Usually better to do <code>SetNextBarRelative(number)</code> rather than immediately, and then use regular music functions as a band-aid.</summary>
    public void SetNextBarImmediately(int barNumber) {
        if (conductor.isScrubbingRefreshOnBar) {
            return;
        }
        conductor.barNumberToGo = barNumber;
        conductor.SetPlayStyle(PlayStyleChange.Immediately, true);
    }
    /// <summary>It will remove the 3 second delay when switching between theoretically outwardly identical levels. But, it makes things wonky. Be careful.</summary>
    public void SetNextBarExtraImmediately(int barNumber) {
        if (conductor.isScrubbingRefreshOnBar) {
            return;
        }
        conductor.barNumberToGo = barNumber;
        conductor.SetPlayStyle(PlayStyleChange.ExtraImmediately, true);
    }
    /// <summary>
    /// Changes the play style of the level to one of these: "Default", "OnNextBar", "Immediately", or "ExtraImmediately".
    /// </summary>
    public void SetPlayStyle(string changeStylestr) {
        PlayStyleChange changeStyle = RDEditorUtils.DecodeEnum<PlayStyleChange>(changeStylestr);
        conductor.SetPlayStyle(changeStyle, false);
    }
    /// <summary>
    /// Enables tiled row reflections for the inputted room.
    /// </summary>
    /// <param name="room">The room to enable reflections for (0 for main, 1 for left, 2 for right, 3 for top), or -1 for all rooms.</param>
    public void EnableRowReflections(int room = -1) {
        // When the level-wide rowReflections flag is on, these calls do nothing.
        if (rowReflections) {
            return;
        }

        int i = 0;
        foreach (var row in game.rows) {
            if (row.ent != null) {
                if (row.room == room || room == -1) {
                    row.ToggleReflections(true);
                }
            }
            i++;
        }
    }
    /// <summary>
    /// Toggles tiled row reflections for a specific row in the inputted room.
    /// </summary>
    /// <param name="room">The room to toggle reflections for.</param>
    /// <param name="rowIndex">The row in the room, from 0 to 3, to toggle reflections for</param>
    /// <param name="enable">True for enabling all row reflections, false for disabling.</param>
    public void ToggleSingleRowReflections(int room, int rowIndex, bool enable) {
        if (rowReflections) {
            return;
        }

        List<Row> rows = new();
        foreach (var row in game.rows) {
            if (row.ent != null) {
                if (row.room == room || room == -1) {
                    rows.Add(row);
                }
            }
        }
        // rowIndex counts only rows with an entity in the given room, in game.rows order.
        // Out-of-range values are ignored.
        if (rowIndex < rows.Count) {
            rows[rowIndex].ToggleReflections(enable);
        }
    }

    /// <summary>
    /// Disables tiled row reflections for the inputted room.
    /// </summary>
    /// <param name="room">The room to disable reflections for (0 for main, 1 for left, 2 for right, 3 for top), or -1 for all rooms.</param>
    public void DisableRowReflections(int room = -1) {
        if (rowReflections) {
            return;
        }

        foreach (var row in game.rows) {
            if (row.ent != null) {
                if (row.room == room || room == -1) {
                    if (row.reflection != null) {
                        row.ToggleReflections(false);
                    }
                }
            }
        }
    }

    public void ToggleRowReflectionJumpOverride(int row, bool canJump) {
        List<int> overrides = game.currentLevel.rowReflectionJumpOverrides;
        if (canJump) {
            if (!overrides.Contains(row)) {
                overrides.Add(row);
            }
        } else {
            if (overrides.Contains(row)) {
                overrides.Remove(row);
            }
        }
    }

    public void ToggleRowHitFX(int row, bool on) {
        game.rows[row].ent.hideHitFX = !on;
    }

    /// <summary>Makes a heartbeat ball grow larger or smaller than standard</summary>
    public void TweenRowPulseBend(int row, int pulse, float amount, float durationBeats, string easeStr) {
        Ease ease = Enum.Parse<Ease>(easeStr);
        float duration = conductor.DurationBeatsToTime(durationBeats);
        game.rows[row].beatboxes[pulse].TweenBend(amount, duration, ease);
    }
    /// <summary>
    /// Tweens a constant float variable in the <code>LevelBase.cs</code> to a new value in beats.<br/>
    /// <br/>
    /// <code>f0</code>, <code>f1</code>, <code>f2</code>, ... <code>f9</code> for 10 floats from <code>f0</code> to <code>f9</code>.
    /// </summary>
    /// <example>TweenFloat(0, 100, 1, "Linear") would tween <code>f0</code> to 100 in one beat linearly.</example>
    /// <param name="floatID">The id of the <code>f_-constant to tween (e.g. "f0", "f1", etc.)</code></param>
    /// <param name="val">The value to tween the constant to, where Rnd() is invoked.</param>
    /// <param name="durationBeats">The amount of beats duration that the tween should last.</param>
    /// <param name="easeStr">The ease to use for the tween, as a string (e.g. "Linear", "InQuart", "OutCirc" ,etc.)</param>
    public void TweenFloat(int floatID, float val, float durationBeats, string easeStr) {
        // Only f0 to f9 exist, so other ids return without tweening.
        if (floatID < 0 || floatID > 9) {
            return;
        }
        float duration = conductor.DurationBeatsToTime(durationBeats);
        Ease ease = Enum.Parse<Ease>(easeStr);
        FieldInfo thisFloat = typeof(LevelBase).GetField($"f{floatID}");
        // The FieldInfo is the tween id, so starting a new tween on the same float kills the one
        // already running.
        DOTween.Kill(thisFloat);
        DOTween.To(() => (float)thisFloat.GetValue(this), x => thisFloat.SetValue(this, x), val, duration).OnUpdate(() => {
            if (inEditor) {
                scnEditor.instance.ipm.UpdateBlankPanel(true);
            }
        }).SetEase(ease).SetId(thisFloat).OnComplete(() => {
            // The exact target is written on completion so the value does not depend on the last
            // tween step.
            thisFloat.SetValue(this, val);
        });
    }
    /// <summary>
    /// Tweens <code>hitMarginMultiplier</code> to a new value in beats.
    /// </summary>
    /// <param name="newMultiplier">The new value to tween <code>hitMarginMultiplier</code> to.</param>
    /// <param name="durationBeats">The amount of beats that should pass while the tween for <code>hitMarginMultiplier</code> is ticking.</param>
    /// <param name="easeStr">The ease to use for the tween, as a string (e.g. "Linear", "InQuart", "OutCirc" ,etc.)</param>
    public void TweenHitMarginMultiplier(float newMultiplier, float durationBeats, string easeStr) {
        float duration = conductor.DurationBeatsToTime(durationBeats);
        Ease ease = Enum.Parse<Ease>(easeStr);
        DOTween.To(() => hitMarginMultiplier, x => hitMarginMultiplier = x, newMultiplier, duration).SetEase(ease).OnComplete(() => {
            hitMarginMultiplier = newMultiplier;
        });
    }
    /// <summary>
    /// Stops tickling, all beats, heartbeats, etc.
    /// </summary>
    public void StopEverything() {
        game.FailLevelLite();
    }
    /// <summary>
    /// Shows the one-shot spotlight focused horizontally to the inputted row.
    /// </summary>
    public void ShowSpotlight(int row, bool playAudio) {
        Vfx.SpotlightFocusFromCenter(rows[row].ent.character.transform.position.x, 0.5f, playAudio, RDUtils.GetMixerGroup("FeedbackSoundsParent"));
    }

    /// <summary>
    /// Expands the spotlight into the left and right walls.<br/>
    /// Requires the spotlight be activated via a function, then with this function's duration parameter, it will tween to being on both sides instead of just from the centre.
    /// </summary>
    /// <param name="durationBeats">The beats to take while tweening.</param>
    public void ExpandSpotlight(float durationBeats) {
        Vfx.SpotlightOpenAllTheWay(conductor.DurationBeatsToTime(durationBeats), false, null);
    }

    /// <summary>
    /// Hides the spotlight, without animation.
    /// </summary>
    public void HideSpotlight() {
        Vfx.SpotlightInstantOff(false, false, true);
    }
    /// <summary>
    /// Sets whether a row's playerbox has "Force True Offset" on or off.<br/>
    /// With it on, holding a note at the wrong time and releasing will <b>not</b> cause a miss.<br/>
    /// Usually only enabled internally.
    /// </summary>
    public void SetForceTrueHeldOffset(int row, bool forceOn) => game.rows[row].playerBox.forceTrueOffset = forceOn;
    /// <summary>
    /// Forces a held beat's release, without counting it as a hit.<br/>
    /// For freezing visual resources in the game and unblocking row resources without hitting.
    /// </summary>
    public void ForceHeldBeatRelease(int row) {
        game.rows[row].playerBox.SpaceBarReleased(RDPlayer.P1, silent: true);
        game.rows[row].playerBox.SpaceBarReleased(RDPlayer.P2, silent: true);
    }
    /// <summary>
    /// Forces a held beat's holding (preventing the beat from being released)
    /// </summary>
    public void ForceHeldBeatHold(int row) {
        game.rows[row].playerBox.holdAssist = true;
    }


    /// <summary>
    /// Disables the assist mode for held beats, allowing for releasing.
    /// </summary>
    public void UnforceHeldBeatHold(int row) {
        game.rows[row].playerBox.holdAssist = false;
        game.rows[row].playerBox.SpaceBarReleased(RDPlayer.P1, silent: true);
        game.rows[row].playerBox.SpaceBarReleased(RDPlayer.P2, silent: true);
    }
    /// <summary>
    /// Removes all beats from the screen and game, as if they were never placed like this.
    /// </summary>
    public void StopAllBeats() {
        game.StopBeats(true);
    }
    /// <summary>
    /// Changes the character of a row.
    /// </summary>
    public void ChangeCharacter(string character, int rowID) {
        game.rows[rowID].ent.ChangeCharacter((Character)Enum.Parse(typeof(Character), character));
    }
    /// <summary>
    /// Changes the character of a row with a smooth animation.
    /// </summary>
    public void ChangeCharacterSmooth(string character, int rowID) {
        game.rows[rowID].ent.ChangeCharacter((Character)Enum.Parse(typeof(Character), character), true);
    }
    /// <summary>
    /// Changes the character of a row to a custom character that you have defined in your level.
    /// </summary>
    public void ChangeCharacterCustom(string cc, int rowID, bool smooth) {
        game.rows[rowID].ent.ChangeCharacterCustom(cc, smooth);
    }

    /// <summary>
    /// Cracks all active hearts in the level
    /// </summary>
    public void CrackAllHearts() {
        foreach (var row in game.rows) {
            if (row?.ent?.heart) {
                row.ent.heart.DoFinalCrack();
                RDUtils.Rotate2D(row.ent.heart.transform, 0f, false);
            }
        }
    }

    /// <summary>
    /// Update the hearts to the correct L-shape if needed
    /// </summary>
    public void UpdateAllHearts() {
        foreach (var row in game.rows) {
            if (row?.ent?.heart) {
                row.ent.heart.SetMisses(numMistakes);
            }
        }
    }

    /// <summary>
    /// Sets the heart of a certain row to be uncracked, while having a certain amount of mistakes.
    /// </summary>
    /// <param name="rowID">The row to change the heart for.</param>
    /// <param name="mistakes">The number of mistakes the heart will show.</param>
    public void SetHeartMistakes(int rowID, float mistakes) {
        scrHeart? heart = game.rows[rowID]?.ent?.heart;
        if (!heart) {
            return;
        }
        heart.ChangeSprite("Heart");
        heart.SetMisses(mistakes);
    }

    /// <summary>
    /// Shakes the character and the heart of a certain row.
    /// </summary>
    /// <param name="amount">The amount of pixels to shake by.</param>
    /// <param name="duration">The duration to shake for, in beats.</param>
    /// <param name="rowID">The row to shake.</param>
    public void ShakeRow(int rowID, int amount, float duration) {
        RowEntity? ent = game.rows[rowID]?.ent;
        if (ent != null) {
            // Amounts with a magnitude over 25 become 25.
            if (Math.Abs(amount) > 25) {
                amount = 25;
            }
            float durationSeconds = conductor.DurationBeatsToTime(duration);
            ent.heart.Shake(durationSeconds, amount, amount);
            ent.character.Shake(durationSeconds, amount, amount);
        }
    }

    /// <summary>
    /// Shakes an associated sprite.
    /// </summary>
    /// <param name="target">The sprite name you added in the editor.</param>
    /// <param name="amp">How strong the shake should be.</param>
    /// <param name="freq">The amount of times to shake.</param>
    /// <param name="secs">Seconds to shake.</param>
    /// <param name="fadeOut">Whether to fadeout or not.</param>
    public void ShakeSprite(string target, float amp, int freq, float secs, bool fadeOut) {
        if (!game.currentLevel.sprites.ContainsKey(target)) {
            return;
        }

        game.currentLevel.sprites[target].transform.DOShakePosition(secs, new Vector3(amp, amp, 0f), freq, 90, false, fadeOut, ShakeRandomnessMode.Full);
    }

    /// <summary>
    /// Infects a row's heart with a virus.
    /// </summary>
    public void InfectHeart(int rowID, bool instant) {
        scrHeart? heart = game.rows[rowID]?.ent?.heart;
        if (!heart) {
            return;
        }
        if (instant) {
            heart.QuickInfect();
        } else {
            heart.InfectAnimation();
        }
    }

    /// <summary>
    /// Changes the sprite of a row's heart.
    /// </summary>
    /// <param name="rowID">The row to change the heart for.</param>
    /// <param name="sprite">The sprite to change to. Can be "Heart_Joined", "Heart_Left", "Heart_Right", "HeartPlay", or "HeartUnbeatable".</param>
    private void ChangeHeartSprite(int rowID, string sprite) {
        game.rows[rowID]?.ent?.heart?.ChangeSprite(sprite);
    }

    /// <summary>
    /// Sets the sprite of a row's heart to be joined and cracked.
    /// </summary>
    /// <param name="rowID">The row to change the sprite for.</param>
    public void SetHeartCracked(int rowID) => ChangeHeartSprite(rowID, "Heart_Joined");

    /// <summary>
    /// Sets the sprite of a row's heart to be left-only, but cracked.
    /// </summary>
    /// <param name="rowID">The row to change the sprite for.</param>
    public void SetHeartCrackedLeft(int rowID) => ChangeHeartSprite(rowID, "Heart_Left");

    /// <summary>
    /// Sets the sprite of a row's heart to be right-only, but cracked.
    /// </summary>
    /// <param name="rowID">The row to change the sprite for.</param>
    public void SetHeartCrackedRight(int rowID) => ChangeHeartSprite(rowID, "Heart_Right");

    /// <summary>
    /// Sets the sprite of a row's heart to be unbeatable.
    /// </summary>
    /// <param name="rowID">The row to change the sprite for.</param>
    public void SetHeartUnbeatable(int rowID) => ChangeHeartSprite(rowID, "HeartUnbeatable");

    /// <summary>
    /// Sets the sprite of a row's heart to be a pumpkin.
    /// </summary>
    /// <param name="rowID">The row to change the sprite for.</param>
    public void SetHeartPumpkin(int rowID) => ChangeHeartSprite(rowID, "HeartPumpkin");

    /// <summary>
    /// Changes the heart of a row to reset (undo the crack, undo the left-only/right-only sprites, join the halves together)
    /// </summary>
    /// <param name="rowID">The row to change the heart for</param>
    public void ResetHeart(int rowID) => game.rows[rowID]?.ent?.heart?.Reset();

    /// <summary>
    /// Fades a lyric to a certain alpha value over a certain amount of duration in beats.
    /// </summary>
    /// <param name="id">The lyric ID for the lyric you want to change</param>
    /// <param name="alpha">The alpha to change to (0-1, most likely only use 0)</param>
    /// <param name="duration">The duration (in beats) the fade should take</param>
    public void FadeLyric(int id, float alpha, float duration) {
        // Unknown lyric ids are ignored.
        if (!scrVfxControl.instance.allLyrics.TryGetValueAs(id, out LyricsGame lyricsGame)) {
            return;
        }

        float durationInSeconds = conductor.DurationBeatsToTime(duration);
        lyricsGame.Fade(alpha, durationInSeconds);
    }

    /// <summary>
    /// Instantly moves a lyric's parent transform to an inputted position. <br/>Recommended usage with a lyric's "Anchor" being (7, 7) (Bottom Left) for an easier time.
    /// </summary>
    /// <param name="id">The lyric ID for the lyric you want to move</param>
    /// <param name="x">The x coordinate to move the lyric to</param>
    /// <param name="y">The y coordinate to move the lyric to</param>
    public void MoveLyric(int id, float x, float y) {
        if (!scrVfxControl.instance.allLyrics.TryGetValueAs(id, out LyricsGame lyricsGame)) {
            return;
        }

        lyricsGame.GetComponent<RectTransform>().anchoredPosition3D = new Vector2(x, y);
    }

    /// <summary>
    /// Ignores any input from the player if true.
    /// </summary>
    public void IgnoreInput(bool disable) {
        game.ignoreInput = disable;
    }

    /// <summary>
    /// Undocumented. Shows/hides the virus bar.
    /// </summary>
    public void ShowHealth(bool show, float beats) {
        HPBarController hpbar = game.hpController;
        hpbar.settingVisibilityManually = true;
        hpbar.Show(show, beats);
    }

    /// <summary>
    /// Undocumented. Toggles the virus bar after the initial show.
    /// </summary>
    public void ShowVirusBar(bool show) {
        game.hpController.ShowVirus(show);
    }

    /// <summary>
    /// Makes the margin error text visible or not on the rank screen
    /// </summary>
    public void ShowMarginError(bool show) {
        LEDSign.showMarginError = show;
    }

    /// <summary>
    /// Sets the window dance's shift in a room.<br/>
    /// This does nothing if the window dance is not active.
    /// </summary>
    /// <param name="room">The room to shift</param>
    /// <param name="shiftBeats">The multiplied beat ammount to shift</param>
    /// <param name="easeBeats">The duration, in beats, to transistion to the new dance</param>
    /// <param name="easeStr">The ease to use for the transition</param>
    public void SetWindowDanceTimeShift(int room, float shiftBeats, float easeBeats, string easeStr) {
        if (game.windowChoreographer == null) { return; }
        // The shift is converted from beats at the current beat, and its sign is put back on
        // afterwards, so negative shifts move the dance backwards.
        float shift = conductor.DurationBeatsToTime(conductor.currentBeat, Mathf.Abs(shiftBeats)) * Mathf.Sign(shiftBeats);
        float ease = conductor.DurationBeatsToTime(conductor.currentBeat, easeBeats);
        Ease easeCurve = Enum.Parse<Ease>(easeStr);
        game.windowChoreographer.dancers[room].SetTimeShift(shift, ease, easeCurve);
    }

    /// <summary>
    /// Toggles the clipping of a room's window dance.<br/>
    /// This does nothing if the window dance is not active.
    /// </summary>
    /// <param name="room">The room to modifiy</param>
    /// <param name="vertical">Whether to clip vertically or horizontally</param>
    /// <param name="wrap">Whether the dance will clip or not</param>
    public void ToggleWindowDanceWrap(int room, bool vertical, bool wrap) {
        if (game.windowChoreographer == null) { return; }
        WindowDancer dancer = game.windowChoreographer.dancers[room];
        if (vertical) {
            dancer.forceNoYWrap = !wrap;
        } else {
            dancer.forceNoXWrap = !wrap;
        }
    }

    #region Dialogue

    public bool dontKillWindowDanceOnGameOverUntilExit;
    public bool glitchObstructionOnGameOverExit;

    public void PlayDialogueBasedOnTries(string baseKnotName, int[] tryVariantInfo) {
        // A single entry means the try count is ignored and only that variation count is used.
        if (tryVariantInfo.Length == 1) {
            RunDialogueWithVariations(baseKnotName, tryVariantInfo[0]);
            return;
        }

        Type levelType = GetType();
        int tries = RDStartup.levelTries[levelType];

        int defaultKnot = tryVariantInfo[0];
        int maxKnot = tryVariantInfo[tryVariantInfo.Length - 1];

        // Try counts past the table use the last entry, which is the "_OnTry_Max" knot. A last
        // entry of -1 means the "_OnTry_1" knot with the first entry's count.
        if (tries >= tryVariantInfo.Length) {
            if (maxKnot == -1) {
                RunDialogueWithVariations(baseKnotName + "_OnTry_1", defaultKnot);
            } else {
                RunDialogueWithVariations(baseKnotName + "_OnTry_Max", maxKnot);
            }
            return;
        }

        // Tries are counted from 1, so try n reads entry n - 1. Within the table, -1 points to the
        // first try's knot and -2 to the max knot.
        int variationsCount = tryVariantInfo[tries - 1];

        if (variationsCount == -1) {
            RunDialogueWithVariations(baseKnotName + "_OnTry_1", defaultKnot);
        } else if (variationsCount == -2) {
            RunDialogueWithVariations(baseKnotName + "_OnTry_Max", maxKnot);
        } else {
            RunDialogueWithVariations(baseKnotName + "_OnTry_" + tries, variationsCount);
        }
    }

    /// <summary>
    /// Changes the amount of "variations" a row will have when summoning human pulses.<br/>
    /// Specifically, it sets the amount of rows in the prefab the row pulses will choose a random one from to 1, whereas before it was the max.
    /// </summary>
    /// <param name="row">The row to change the amount of variations for</param>
    /// <param name="length">The amount of "variations" to use</param>
    public void SetRowLength(int row, int length) {
        // The length is clamped to 1..7, and the change takes 1 second.
        game.rows[row].ent.SetRowLength(Math.Clamp(length, 1, 7), 1f);
    }

    /// <summary>
    /// Changes the amount of "variations" a row will have when summoning human pulses.<br/>
    /// Specifically, it sets the amount of rows in the prefab the row pulses will choose a random one from to 1, whereas before it was the max.
    /// </summary>
    /// <param name="row">The row to change the amount of variations for</param>
    /// <param name="length">The amount of "variations" to use</param>
    public void SetRowLengthTimed(int row, int length, float durationBeats) {
        float time = conductor.DurationBeatsToTime(durationBeats);
        game.rows[row].ent.SetRowLength(Math.Clamp(length, 1, 7), time);
    }

    /// <summary>
    /// Plays the game over dialogue that fits the bar the player died at and how often they died there.
    /// </summary>
    /// <param name="gameOverBars">which bars get special game overs</param>
    /// <param name="genericGameOverInfo">info to use for the generic game over</param>
    public void PlayGameOverDialogue(List<GameOverBarInfo> gameOverBars, GameOverBarInfo genericGameOverInfo, string dialoguePrefix = "GameOver") {
        // Cases where a 1-combo special game over dialogue should play:
        // * Failed from level bar or lower and number is not 0 (1 or greater)

        // Cases where a higher-combo special game over dialogue should play:
        // * The fail count is above the failure index for the game over, and below the failure index for the next

        // Otherwise, play the generic game over dialogue

        Type thisType = game.currentLevel.GetType();

        Dictionary<int, int> deaths = RDStartup.levelDeathsAtBars[thisType];

        List<int> overThresholds = new();

        foreach (GameOverBarInfo goInfo in gameOverBars) {
            int failStateBar = goInfo.bar;
            // Every special bar at or before the death bar applies, and the highest of them wins.
            if (scnGame.lastBarDiedAt >= failStateBar) {
                // We are past this fail state
                // (previous versions had below a certain integer, since the screen is cleared when you lose, so it can't be lower than 4, but there was also isRankScreen in the condition)
                overThresholds.Add(failStateBar);
            }
        }

        
        bool playedSpecial = false;
        if (overThresholds.Any()) {
            // We are past at least a few fail states, take the highest failure bar among those events
            int highestBarTriggered = overThresholds.Max();

            GameOverBarInfo barEvent = gameOverBars.Find(gobi => gobi.bar == highestBarTriggered);
            if (barEvent.deathVariantInfo.Length == 1) {
                if (barEvent.deathVariantInfo[0] == -1) {
                    // No special event (count -1), go to generic
                } else {
                    // Exactly one variant, choose it.
                    RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered, barEvent.deathVariantInfo[0], true);
                    playedSpecial = true;
                }
            } else {
                int runningDeaths = 0;
                // For the last special bar, deaths at every later bar count too. For other bars,
                // only deaths up to the next special bar count.
                if (highestBarTriggered == gameOverBars.Last().bar) {
                    
                    // if the dialogue is on the last bar, this breaks (always running generic)
                    // we have to also count every bar after this one
                    foreach (int k in deaths.Keys.Where(k => k >= highestBarTriggered)) {
                        runningDeaths += deaths[k];
                    }
                } else {
                    // get the bar that has the thing after this one
                    int nextSpecialBar = gameOverBars.Find(gobi => gobi.bar > highestBarTriggered).bar;
                    foreach (int k in deaths.Keys.Where(k => k >= highestBarTriggered && k < nextSpecialBar)) {
                        runningDeaths += deaths[k];
                    }
                }

                int defaultInfo = barEvent.deathVariantInfo[0];
                int[] va = barEvent.deathVariantInfo;
                int maxInfo = va[va.Length - 1];

                if (runningDeaths >= barEvent.deathVariantInfo.Length) {
                    if (maxInfo == -1) {
                        RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered + "_WithDeaths_1", defaultInfo, true);
                    } else {
                        RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered + "_WithDeaths_Max", maxInfo, true);
                    }
                } else {
                    // Death counts are 1-based in the same way as tries: -1 and -2 point to the
                    // first and max knots.
                    int variationsCount = barEvent.deathVariantInfo[runningDeaths - 1];

                    if (variationsCount == -1) {
                        RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered + "_WithDeaths_1", defaultInfo, true);
                    } else if (variationsCount == -2) {
                        RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered + "_WithDeaths_Max", maxInfo, true);
                    } else {
                        RunDialogueWithVariations(dialoguePrefix + "_AfterBar_" + highestBarTriggered + "_WithDeaths_" + runningDeaths, variationsCount, true);
                    }
                }
                playedSpecial = true;
            }
        }
        // Without a special game over, the total deaths across all bars choose the generic knot by
        // the same rules.
        if (!playedSpecial) {
            int totalDeaths = deaths.Values.Sum();
            if (genericGameOverInfo.deathVariantInfo.Length == 1) {
                // no game overs defined, use default
                RunDialogueWithVariations(dialoguePrefix, genericGameOverInfo.deathVariantInfo[0], true);
                return;
            }
            int defaultInfo = genericGameOverInfo.deathVariantInfo[0];
            int[] va = genericGameOverInfo.deathVariantInfo;
            int maxInfo = va[va.Length - 1];

            if (totalDeaths >= genericGameOverInfo.deathVariantInfo.Length) {
                if (maxInfo == -1) {
                    RunDialogueWithVariations(dialoguePrefix + "_WithDeaths_1", defaultInfo, true);
                } else {
                    RunDialogueWithVariations(dialoguePrefix + "_WithDeaths_Max", maxInfo, true);
                }
                return;
            }

            int variationsCount = genericGameOverInfo.deathVariantInfo[totalDeaths - 1];
            if (variationsCount == -1) {
                RunDialogueWithVariations(dialoguePrefix + "_WithDeaths_1", defaultInfo, true);
            } else if (variationsCount == -2) {
                RunDialogueWithVariations(dialoguePrefix + "_WithDeaths_Max", maxInfo, true);
            } else {
                RunDialogueWithVariations(dialoguePrefix + "_WithDeaths_" + totalDeaths, variationsCount, true);
            }
        }
    }

    private void RunDialogueWithVariations(string baseKnotName, int variations, bool gameOver = false) {
        string newKnotName = baseKnotName;
        // With more than one variation, a random "_Random_k" suffix with k from 1 to variations is
        // added. One or fewer uses the base knot.
        if (variations > 1) {
            newKnotName += "_Random_" + RXRandom.Range(1, variations + 1);
        }
        if (gameOver) {
            ink.Run(newKnotName, GameOverExit);
        } else {
            ink.Run(newKnotName, null);
        }
    }

    private void GameOverExit() {
        if (glitchObstructionOnGameOverExit) {
            Background obstruction = Vfx.fxGlitch;
            // The glitch is shown at once and hidden one crotchet later behind a black screen, and
            // the exit comes 0.3 s after. The plain exit waits 1 s.
            scrExecuteOnCertainBeat.Add(() => {
                obstruction.visible = true;
            }, -1f, null, false, false, LevelEventType.None);
            DOVirtual.DelayedCall(conductor.crotchet, () => {
                obstruction.visible = false;
                Vfx.BlackScreenOn();
            });
            scrConductor.PlayImmediately("sndNoiseMed", volume: 0.5f);
            rankscreen.ExitLevelAfterSeconds(0.3f);
        } else {
            rankscreen.ExitLevelAfterSeconds(1f);
        }
        if (dontKillWindowDanceOnGameOverUntilExit) {
            game.windowChoreographer?.Cancel();
        }
    }

    /// <summary>
    /// Cancels the current dialogue knot being run.
    /// </summary>
    public void StopDialogue() {
        ink.Stop(false);
    }
    public void StopDialogueInstant() {
        ink.Stop(true);
    }

    /// <summary>
    /// Speak dialogue from the loaded level's <code>Assets/Text/{locale}/levelLocalizationData.json</code> file.
    /// </summary>
    /// <param name="descID">The key to speak. It must exist in the file.</param>
    public void NarrateDescription(string descID) {
        // Narration is skipped while scrubbing, so jumping across bars does not queue speech.
        if (conductor.isScrubbing || conductor.runningScrubToNextBar) {
            return;
        }
        Narration.Say(RDString.Get(descID), NarrationCategory.Description);
    }

    #endregion

    #region Level Utility
    public void SkipLevel() {
        game.SkipLevel();
    }
    #endregion

    #region Ink
    /// <summary>
    /// Sets the anchor of the Ink dialogue to a specific Y-Coordinate.
    /// </summary>
    public void SetDialogueAnchor(float y) {
        ink.SetPanelAnchor(y);
    }
    /// <summary>
    /// Sets the room of the Ink dialogue to the room you pick.
    /// </summary>
    public void SetDialogueRoom(int room) {
        ink.SetPanelRoom(room);
    }
    #endregion

    public static string levelHash = "";
}
