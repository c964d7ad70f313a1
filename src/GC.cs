/*
 * Central store of game-wide constants and static settings: timing margins, scene names, sound
 * asset names, file extensions, layer numbers and per-character defaults for pulse sounds, speech
 * voices and expressions. Many values are compile-time constants; the others are static fields
 * that can be reassigned at run time, including the Enhancements toggles, the volumes, the layers
 * and the panning values. The static constructor builds the character expression table and shares
 * one neutral-only group among many characters. GetCountingSoundFilename turns a voice-source enum
 * value into one of the counting-sound constants by reflecting on this class's fields, so enum
 * member names and field names must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.Reflection;
using RDTools;
using UnityEngine;

using Object = UnityEngine.Object;

public static partial class GC
{
    #region Enhancements

    public static bool twoPlayerMode = false;

    /// <summary>
    /// Evaluated on every read, with the ordinal case-sensitive Contains, so a product name with
    /// "editor" in lower case does not count.
    /// </summary>
    public static bool editorBuild => Application.productName.Contains("Editor");
    public static string steamBranchName;

    /// <summary>
    /// Requires Steam to be initialized and the branch name to match an entry of betaBranches
    /// exactly; a null or differently cased branch name gives false. betaBranches is read only when
    /// the property is evaluated, so declaring it on the next line causes no ordering problem.
    /// </summary>
    public static bool onBetaBranch => SteamIntegration.initialized && betaBranches.Contains(steamBranchName);
    public static readonly string[] betaBranches = {"beta", "alpha", "accessibility"};

    public static bool levelEditor_streamMP3Loading = false;
    public static bool customLevelSelect_streamMP3Loading = true;

    public static bool gameHasFocus = true;
    public static string lastWrittenInkFilePath = "";

    public static bool showAbsoluteOffsets = false;
    public static bool d_auto7th = true;
    public static bool beatSoundsEnabled = true;
    public static bool d_showMarginsNumerically = false;
    public static bool d_separateP2Calibration = true;
    public static bool allowDoubleSpeed = true;
    public static float VolBeatsounds = 1f;
    public static float VolSongs = 1f;
    public static float VolMenuSounds = 1f;

    #endregion

    /// <summary>
    /// Layout constants for rows and player boxes; the numbers are used as they stand and carry no
    /// units here.
    /// </summary>
    public const bool oneRatio = true;
    public const int DefaultVerticalRowSpacing = 42;
    public const int RowPositionX = 35;
    public const int PlayerboxCenterX = 0;
    /// <summary>
    /// StripCenterX holds the same 35 as RowPositionX, but as static readonly rather than const, so
    /// its value is read at run time instead of being copied into referencing code at compile time.
    /// </summary>
    public static readonly int StripCenterX = 35;
    public const int SubdivisionPlayerboxCenterX = -39;
    public const int PlayerboxWidth = 24;
    public const int MaxBeatloopIDCount = 200;
    public const int MaxRowCount = 16;
    public const int RoomsCount = 4;
    public const int DefaultRoomRenderTextureScale = 4;
    /// <summary>
    /// PlayerCount of 3 matches the three entries of MultiplayerRowOrder: P1, P2 and CPU, in that
    /// order.
    /// </summary>
    public const int PlayerCount = 3;
    public static readonly RDPlayer[] MultiplayerRowOrder = {RDPlayer.P1, RDPlayer.P2, RDPlayer.CPU};
    /// <summary>
    /// Unlike the constants above, these layer numbers are mutable statics; Unity layer indices
    /// range from 0 to 31.
    /// </summary>
    public static int GameHUDLayer = 11;
    public static int EffectsLayer = 12;
    public static int InfiniteZoomLayer = 13;

    /// <summary>
    /// Static initializers run in textual order, so PanP1 and PanP2 copy the strength once as 0.9
    /// and -0.9; changing TWO_PLAYER_PANNING_STRENGTH later does not update them.
    /// </summary>
    public static float TWO_PLAYER_PANNING_STRENGTH = 0.9f;
    public static float PanP1 = TWO_PLAYER_PANNING_STRENGTH;
    public static float PanP2 = TWO_PLAYER_PANNING_STRENGTH * -1;

    public const string NoKillOnReloadGeneral = "noKillOnReloadGeneral";
    /// <summary>
    /// Margins fall from 0.4 for COUNTED and UNMISSABLE through 0.2 for BARELY and VERYEASY, then
    /// 0.12, 0.08 and 0.04, down to 0.025 for COMPO; pairs that share a value are separate
    /// constants, so changing one leaves its twin unchanged.
    /// </summary>
    public const float GAME_MARGIN_COUNTED = 0.4f;
    public const float GAME_MARGIN_BARELY = 0.2f;
    public const float GAME_MARGIN_UNMISSABLE = 0.4f;
    public const float GAME_MARGIN_VERYEASY = 0.2f;
    public const float GAME_MARGIN_EASY = 0.12f;
    public const float GAME_MARGIN_HIT = 0.08f;
    public const float GAME_MARGIN_HARD = 0.04f;
    public const float GAME_MARGIN_COMPO = 0.025f;
    public const float GAME_MARGIN_FREETIMEBEAT_MULTIPLIER = 3;

    /// <summary>
    /// Scene asset names; several differ from their field names (SceneCustomLevelSelect is
    /// "scnCLS", SceneLevelEditor is "scnEditor", SceneExpoLevelSelect is "scnExpoMenu"), so search
    /// by the string value when tracing scene loads.
    /// </summary>
    public const string SceneGame = "scnGame";
    public const string SceneWarning = "scnWarning";
    public const string SceneDemoLevels = "scnDemoLevels";
    public const string SceneExpoLevelSelect = "scnExpoMenu";
    public const string SceneLevelSelect = "scnLevelSelect";
    public const string SceneMonthlyLevel = "scnMonthlyLevel";
    public const string SceneCustomLevelSelect = "scnCLS";
    public const string SceneAlphaLevelSelect = "scnAlphaLevelSelect";
    public const string SceneMainMenu = "scnMenu";
    public const string SceneCalibration = "scnCalibration";
    public const string SceneLevelEditor = "scnEditor";
    public const string SceneSignup = "scnSignup";
    public const string SceneSRT = "scnRDSRT";
    public const string SceneLevelURL = "scnLevelURL";
    public const string SceneSleevePaint = "scnSleevePaint";
    public const string SceneLogo = "scnLogo";
    public const string SceneSplash = "scnSplash";
    public const string SceneTempres = "scnTempres";
    public const string SceneRhythmStacker = "scnRhythmStacker";
    public const string SceneIanDesktop = "scnIanDesktop";
    public const string SceneRhythmWeightlifter = "scnRhythmWeightlifter";

    /// <summary>
    /// Unlike the scene names, these are mutable static strings and can be overwritten at run time.
    /// </summary>
    public static string VersionText = "Preorder";
    public static string CurrentReleaseMonth = "2019";
    public static string NextReleaseDate = "None";

    /// <summary>
    /// Expression names used when building the groups in the static constructor; defaultExpression
    /// below also resolves to NeutralExpression.
    /// </summary>
    public const string NeutralExpression = "neutral";
    public const string HappyExpression = "happy";
    public const string BarelyExpression = "barely";
    public const string MissedExpression = "missed";
    public const string BeepExpression = "beep";
    public const string PrehitExpression = "prehit";

    /// <summary>
    /// Assigned in the static constructor and then used as the value for eleven characters in
    /// characterExpressions.
    /// </summary>
    private static readonly CharacterExpressionGroup neutralOnlyGroup;

    /// <summary>
    /// Characters without an entry, such as Boy or Girl, have no group here, and indexing the
    /// dictionary with them throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<Character, CharacterExpressionGroup> characterExpressions;

    /// <summary>
    /// Sound asset names; the counting voices further down all start with "snd", which
    /// GetCountingSoundFilename strips by dropping the first three characters.
    /// </summary>
    public const string ShakerSound = "sndShaker";
    public const string HammerSound = "sndHammer";
    public const string KickSound = "sndKick";
    public const string KickChromaSound = "sndKickChroma";
    public const string PunchSound = "sndPunch";
    public const string ClavesHighSound = "sndClavesHigh";
    public const string ClavesLowSound = "sndClavesLow";
    public const string WoodblockHighSound = "sndWoodblockHigh";
    public const string WoodblockLowSound = "sndWoodblockLow";
    public const string StickSound = "sndStick";
    public const string SizzleSound = "sndSizzle";
    public const string ClosedHatSound = "sndClosedHat";
    public const string HatTightSound = "sndHatTight";
    public const string TomMidGSound = "sndTomMidG";
    public const string TomMidBSound = "sndTomMidB";
    public const string SwitchSound = "sndSwitch";
    public const string SpotlightOffSound = "sndSpotlightOff";
    public const string SpotlightSweepSound = "sndSpotlightSweep";

    /// <summary>
    /// Pulse sound per character; Athlete and Mark use literal names that have no constant, and
    /// characters left out, such as Ian or Boy, have no default here.
    /// </summary>
    public static Dictionary<Character, string> defaultCharacterPulseSounds = new Dictionary<Character, string>
    {
        {Character.Farmer, PunchSound},
        {Character.FarmerAlternate, PunchSound},
        {Character.Samurai, KickSound},
        {Character.SamuraiGreen, KickSound},
        {Character.SamuraiBlue, KickSound},
        {Character.SamuraiYellow, KickSound},
        {Character.SamuraiGirl, KickSound},
        {Character.Girl, SizzleSound},
        {Character.GirlCNY, SizzleSound},
        {Character.HoodieBoy, KickChromaSound},
        {Character.HoodieBoyAlternate, KickChromaSound},
        {Character.HoodieBoyBlue, KickChromaSound},
        {Character.SmokinBarista, KickSound},
        {Character.Athlete, "sndKickClean"},
        {Character.Mark, "sndKickTight"},
        {Character.MrStevenson, HatTightSound},
        {Character.MrsStevenson, ClosedHatSound},
        {Character.Paige, StickSound},
        {Character.Politician, HammerSound},
        {Character.Bodybuilder, HammerSound},
        {Character.Cockatiel, ClavesLowSound},
        {Character.Parrot, ClavesHighSound},
        {Character.Owl, WoodblockLowSound},
        {Character.Oriole, WoodblockHighSound}
    };

    /// <summary>
    /// An alias of SwitchSound, so switching levels and the plain switch sound resolve to the same
    /// asset name.
    /// </summary>
    public const string SwitchLevelSound = SwitchSound;
    public const string EnterLevelSound = "sndMenuSelect";
    public const string EnterBossLevelSound = "sndMenuSelectBoss";
    public const string PressToContinueSound = "sndPressToContinue";

    public const string SyncoModifierOnSound = "sndSyncoModifierOn";
    public const string SyncoModifierOffSound = "sndSyncoModifierOff";
    public const string SyncoPullSound = "sndSyncoPull";
    public const string SyncoReleaseSound = "sndSyncoRelease";
    public const string SyncoFirstPulseSound = "sndSyncoFirstPulse";
    public const string SyncopationBeepLowSound = "sndSyncopationBeepLow";
    public const string SyncopationBeepMidSound = "sndSyncopationBeepMid";
    public const string SyncopationBeepHighSound = "sndSyncopationBeepHigh";

    public const string PopSound = "sndMenuPop";
    public const string PopSound2 = "sndMenuPop2";
    public const string PopSoundLarge = "sndMenuPopLarge";
    public const string PopSoundLarge2 = "sndMenuPopLarge2";
    public const string PopSoundSpring = "sndMenuPopSpring";
    public const string PopSoundSpring2 = "sndMenuPopSpring2";
    public const string PopSoundGold = "sndMenuPopGold";
    public const string PopSoundGold2 = "sndMenuPopGold2";

    public const string CursorSound = "sndPagerCursorMove";
    public const string BorderSound = "sndPagerCursorBorder";
    public const string ButtonSound = "sndPagerButton";
    public const string ValueSound = "sndPagerValue";

    public const string RankSound = "sndJyi - Rank";
    public const string PatientConnectSound = "sndPatientConnect";
    public const string PatientUpdateSound = "sndPatientUpdate";
    public const string PatientDisconnectSound = "sndPatientDisconnect";
    public const string DoctorOnlineSound = "sndOttoActivate";
    public const string DoctorOfflineSound = "sndOttoDeactivate";

    /// <summary>
    /// GetCountingSoundFilename finds these by field name, so renaming one of them still compiles
    /// but breaks the lookup for the matching voice source at run time.
    /// </summary>
    public const string JyiCount = "sndJyi - ChineseCount";
    public const string JyiCountLegacy = "sndJyi - ChineseCountLegacy";
    public const string JyiCountFast = "sndJyi - ChineseCountFast";
    public const string JyiCountCalm = "sndJyi - ChineseCountCalm";
    public const string JyiCountTired = "sndJyi - ChineseCountTired";
    public const string JyiCountVeryTired = "sndJyi - ChineseCountVTired";
    public const string JyiCountJapanese = "sndJyi - JapaneseCount";
    public const string IanCount = "sndIan - ChineseCount";
    public const string IanCountFast = "sndIan - ChineseCountFast";
    public const string IanCountCalm = "sndIan - ChineseCountCalm";
    public const string IanCountSlow = "sndIan - ChineseCountSlow";
    public const string IanCountSlower = "sndIan - CountSlower";
    public const string WhistleCount = "sndWhistle";
    public const string BirdCount = "sndBird";
    public const string ParrotCount = "sndParrot";
    public const string OwlCount = "sndOwl";
    public const string OrioleCount = "sndOriole";
    public const string WrenCount = "sndWren";
    public const string CanaryCount = "sndCanary";
    public const string SpearCount = "sndSpear";

    public const string JyiCountEnglish = "sndJyi - CountEnglish";
    public const string IanCountEnglish = "sndIan - CountEnglish";
    public const string IanCountEnglishCalm = "sndIanCalm - CountEnglish";
    public const string IanCountEnglishSlow = "sndIanSlow - CountEnglish";

    /// <summary>
    /// Constants count as public static fields for reflection, so GetValue(null) reads their
    /// values. For JyiCount, the internal name is "sndJyi - ChineseCount" and the default result is
    /// "Jyi - ChineseCount". If no field has the enum value's name, GetField returns null and the
    /// call throws; a field that is not a string gives a null s, and Substring then throws.
    /// </summary>
    public static string GetCountingSoundFilename(RDLevelEditor.CountingVoiceSource voiceSource, bool useInternalFilename = false)
    {
        string s = typeof(GC).GetField(voiceSource.ToString(), BindingFlags.Public | BindingFlags.Static).GetValue(null) as string;
        if (useInternalFilename)
        {
            return s;
        }

        return s.Substring(3);
    }

    /// <summary>
    /// The pan scale runs from -1 at full left to 1 at full right, so the two-player values above
    /// sit at 0.9 and -0.9, just inside the ends.
    /// </summary>
    public const float PAN_FULL_LEFT = -1;
    public const float PAN_LEFT = -0.5f;
    public const float PAN_CENTER = 0f;
    public const float PAN_RIGHT = 0.5f;
    public const float PAN_FULL_RIGHT = 1;

    private const string defaultExpression = GC.NeutralExpression;

    /// <summary>
    /// Extensions are stored without the leading dot, so callers compare them against extensions
    /// with the dot removed.
    /// </summary>
    public const string LevelPrefix = "Level_";
    public const string InternalLevelPrefix = "*internal*/";
    public const string LevelFileExtension = "rdlevel";
    public const string JSONFileExtension = "json";
    public const string RDZipFileExtension = "rdzip";
    public const string ZipFileExtension = "zip";
    public const string ExternalSoundSuffix = "*external";
    public const string OggVorbisFileExtension = "ogg";
    public const string MP3FileExtension = "mp3";
    public const string WavFileExtension = "wav";
    public const string AiffFileExtension = "aiff";
    public const string AifFileExtension = "aif";
    public const string JPEGFileExtension = "jpeg";
    public const string JPGFileExtension = "jpg";
    public const string PNGFileExtension = "png";
    public const string GIFFileExtension = "gif";

    public const string InternalSongsFolder = "Music/";
    public const string InternalSoundEffectsFolder = "Sfx/";
    public const string InternalLevelsFolder = "InternalLevels";
    public const string CutscenesFolder = "Cutscenes";

    /// <summary>
    /// Each Set is built once from its array for hashed lookups; the default string comparer is
    /// case-sensitive, so "MP3" does not match the lower-case "mp3".
    /// </summary>
    public static readonly string[] SupportedJSONFiles = {JSONFileExtension};
    public static readonly string[] SupportedAudioFiles = {MP3FileExtension, WavFileExtension, OggVorbisFileExtension, AiffFileExtension, AifFileExtension};
    public static readonly ImmutableHashSet<string> SupportedAudioFilesSet = SupportedAudioFiles.ToImmutableHashSet();

    public static readonly string[] SupportedImageFiles = {JPEGFileExtension, JPGFileExtension, PNGFileExtension, GIFFileExtension};
    public static readonly ImmutableHashSet<string> SupportedImageFilesSet = SupportedImageFiles.ToImmutableHashSet();

    /// <summary>
    /// Sprites accept everything in SupportedImageFiles plus JSON, and no hash-set form of this
    /// list exists.
    /// </summary>
    public static readonly string[] SupportedSpriteFiles = {JPEGFileExtension, JPGFileExtension, PNGFileExtension, GIFFileExtension, JSONFileExtension};

    /// <summary>
    /// Speeds are factors relative to the normal 1: 0.75 for ice and 1.5 for chili.
    /// </summary>
    public const float IceLevelSpeed = 0.75f;
    public const float NormalLevelSpeed = 1f;
    public const float ChiliLevelSpeed = 1.5f;

    public const float HoldCueThreshold = 0.666f;

    /// <summary>
    /// These tables have no initializer, so they stay null until something assigns them.
    /// </summary>
    public static Dictionary<Level, LevelMetadata> levelMetadata;
    public static int levelCount;
    public static ImmutableDictionary<string, RDLevelEditor.ConditionalInfo> conditionalsInfo;
    public static ImmutableDictionary<RDLevelEditor.LevelEventType, RDLevelEditor.LevelEventInfo> levelEventsInfo;
    public static Level MonthlyLevelToGo = Level.InsomniacHard;

    public static readonly Rect GUIRect = new Rect(0f, 0f, 400f, 800f);

    /// <summary>
    /// Read from Persistence on every access rather than cached, so a changed setting takes effect
    /// at the next read.
    /// </summary>
    public static int RoomRenderTextureScale => Persistence.GetRenderTextureScale();

    /// <summary>
    /// Voice name per character; many variants share a base voice (the three Book characters all
    /// use "Mark"), and Character.None maps to "Generic".
    /// </summary>
    public static Dictionary<Character, string> defaultCharacterSpeechSounds = new Dictionary<Character, string>
    {
        {Character.Paige, "Paige"},
        {Character.Ian, "Ian"},
        {Character.IanBubble, "IanMuffled"},
        {Character.Edega, "Edega"},
        {Character.Janitor, "Janitor"},
        {Character.Farmer, "Farmer"},
        {Character.FarmerAlternate, "Farmer"},
        {Character.Samurai, "Samurai"},
        {Character.SamuraiGreen, "Samurai"},
        {Character.SamuraiBlue, "Samurai"},
        {Character.SamuraiYellow, "Samurai"},
        {Character.SamuraiGirl, "Samurai"},
        {Character.SamuraiPirate, "Samurai"},
        {Character.Boy, "Logan"},
        {Character.BoyTangzhuang, "Logan"},
        {Character.BoyRaya, "Logan"},
        {Character.GirlCNY, "Hailey"},
        {Character.Girl, "Hailey"},
        {Character.SamuraiBoss, "Insomniac"},
        {Character.SamuraiBossAlt, "Insomniac"},
        {Character.HoodieBoy, "Cole"},
        {Character.HoodieBoyAlternate, "Cole"},
        {Character.HoodieBoyBlue, "Cole"},
        {Character.ColeGuitar, "Cole"},
        {Character.ColeSynth, "Cole"},
        {Character.SmokinBarista, "Nicole"},
        {Character.NicoleCigs, "Nicole"},
        {Character.NicoleCoffee, "Nicole"},
        {Character.NicoleMints, "Nicole"},
        {Character.MrStevenson, "MrStevenson"},
        {Character.MrStevensonTango, "MrStevenson"},
        {Character.MrsStevenson, "MrsStevenson"},
        {Character.MrsStevensonTango, "MrsStevenson"},
        {Character.Politician, "Richard"},
        {Character.Miner, "Miner"},
        {Character.Athlete, "Athlete"},
        {Character.AthletePhysio, "Athlete"},
        {Character.AthleteAlt, "Athlete"},
        {Character.LuckyBaseball, "Athlete"},
        {Character.LuckyIce, "Athlete"},
        {Character.LuckyJersey, "Athlete"},
        {Character.LuckyBag, "Athlete"},
        {Character.Mark, "Mark"},
        {Character.BookEdega, "Mark"},
        {Character.BookEye, "Mark"},
        {Character.BookDiary, "Mark"},
        {Character.Lucia, "Lucia"},
        {Character.Quaver, "Unbeatable"},
        {Character.Beat, "Unbeatable"},
        {Character.Treble, "Unbeatable"},
        {Character.Clef, "Unbeatable"},
        {Character.Buro, "Buro"},
        {Character.Marija, "Marija"},
        {Character.Rin, "Rin"},
        {Character.Saturday, "VividStasis"},
        {Character.Allison, "VividStasis"},
        {Character.RhythmSecurity, "RhythmSecurity"},
        {Character.RhythmJanitor, "RhythmJanitor"},
        {Character.RhythmNurse, "RhythmNurse"},
        {Character.RhythmJanitorReal, "RhythmJanitorReal"},
        {Character.None, "Generic"},
    };

    /// <summary>
    /// Static field initializers run before this body, so the dictionaries and constants above
    /// already exist here; neutralOnlyGroup is built first because the table below reuses it.
    /// </summary>
    static GC()
    {
        neutralOnlyGroup = new CharacterExpressionGroup(NeutralExpression, NeutralExpression, NeutralExpression, NeutralExpression);
        // Each group takes four expression names; MrsStevensonTango is the only entry whose last
        // two are null, so code that reads those positions has to allow for null.
        characterExpressions = new Dictionary<Character, CharacterExpressionGroup>
        {
            {Character.Samurai, new CharacterExpressionGroup(BarelyExpression, BarelyExpression, NeutralExpression, HappyExpression)},
            {Character.Ian, new CharacterExpressionGroup("sighing", "sighing", "explaining", "explaining")},
            {Character.SamuraiBoss, new CharacterExpressionGroup("headspin", "headspin", NeutralExpression, HappyExpression)},
            {Character.SamuraiBossAlt, new CharacterExpressionGroup("headspin", "headspin", NeutralExpression, HappyExpression)},
            {Character.SmokinBarista, new CharacterExpressionGroup("smokeLoop", "smokeLoop", NeutralExpression, HappyExpression)},
            {Character.LuckyJersey, new CharacterExpressionGroup(NeutralExpression, NeutralExpression, "coach", "coach")},
            {Character.Saturday, new CharacterExpressionGroup(NeutralExpression, NeutralExpression, "happyLoop", "happyLoop")},
            {Character.MrStevensonTango, new CharacterExpressionGroup(NeutralExpression, NeutralExpression, "pair_neutral", "pair_happy")},
            {Character.MrsStevensonTango, new CharacterExpressionGroup(NeutralExpression, NeutralExpression, null, null)},
            {Character.Paige, neutralOnlyGroup},
            {Character.ColeGuitar, neutralOnlyGroup},
            {Character.ColeSynth, neutralOnlyGroup},
            {Character.NicoleCigs, neutralOnlyGroup},
            {Character.NicoleCoffee, neutralOnlyGroup},
            {Character.NicoleMints, neutralOnlyGroup},
            {Character.Controller, neutralOnlyGroup},
            {Character.IanBubble, neutralOnlyGroup},
            {Character.LuckyBaseball, neutralOnlyGroup},
            {Character.LuckyIce, neutralOnlyGroup},
            {Character.LuckyBag, neutralOnlyGroup}
        };
    }
}
