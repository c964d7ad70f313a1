/*
 * Holds the level editor's fixed settings and lookup tables in one static class. These include a
 * level format version and its display string, the text encoding, the string keys and name
 * prefixes the editor matches against, small counts and sizes, and many arrays and dictionaries of
 * themes, characters, sounds, eases, effect flags and event groupings. The const members are plain
 * compile-time values. Every other static field is filled either by its own initializer or by the
 * static constructor, which runs once before any of them is first read. There is no instance
 * state, so every caller shares the same collections, and the fields not marked readonly can be
 * reassigned by any of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
    /// <summary>
    /// Static class, so it cannot be instantiated. Const members are compiled into each caller as
    /// literal values, so reading one never triggers the static constructor, while touching any
    /// static field does.
    /// </summary>
    public static class RDEditorConstants
    {
        /// <summary>
        /// Level format version number. Because it is const, code compiled against it keeps the old
        /// number until that code is rebuilt.
        /// </summary>
        public const int CurrentVersion = 65;

        /// <summary>
        /// Built from the literal 65 rather than from CurrentVersion, so it reads "r65" and does
        /// not follow a change to CurrentVersion; the two have to be kept in step by hand. As a
        /// static field initializer it runs before the static constructor body.
        /// </summary>
        public static readonly string DisplayVersion = string.Format("r{0}", 65);

        /// <summary>
        /// Encoding.UTF8 is a shared instance whose preamble is the UTF-8 byte order mark, so a
        /// writer that emits a preamble will put that mark at the start of its output.
        /// </summary>
        public static readonly Encoding DefaultLevelEncoding = Encoding.UTF8;

        /// <summary>
        /// Begins with InternalSoundPrefix ("snd"), so a prefix check against that constant matches
        /// this default song name.
        /// </summary>
        public const string DefaultPlaySongFilename = "sndOrientalTechno";

        /// <summary>
        /// The key constants from here on are exact strings. Since they are const, changing a value
        /// changes it at every compiled use site at once, but only after those sites are rebuilt.
        /// </summary>
        public const string SettingsKey = "settings";

        public const string RowsKey = "rows";

        public const string DecorationsKey = "decorations";

        public const string EventsKey = "events";

        public const string ConditionalsKey = "conditionals";

        public const string BookmarksKey = "bookmarks";

        public const string ColorPaletteKey = "colorPalette";

        public const string EventsTypeKey = "type";

        /// <summary>
        /// BorderKey and TintKey each have a color key and a legacy opacity key beside them, giving
        /// two parallel groups of three names: border, borderColor, borderOpacity and tint,
        /// tintColor, tintOpacity.
        /// </summary>
        public const string BorderKey = "border";

        public const string BorderColorKey = "borderColor";

        public const string LegacyBorderOpacityKey = "borderOpacity";

        public const string TintKey = "tint";

        public const string TintColorKey = "tintColor";

        public const string LegacyTintOpacityKey = "tintOpacity";

        /// <summary>
        /// Equals the namespace name and a dot followed by LevelEventClassName, so the two
        /// constants have to be edited together to keep describing the same prefix.
        /// </summary>
        public const string LevelEventClassFullName = "RDLevelEditor.LevelEvent_";

        public const string LevelEventClassName = "LevelEvent_";

        public const string LevelEventControlPrefix = "LevelEventControl_";

        /// <summary>
        /// Same pairing as the level event prefixes: this value is the namespace and a dot followed
        /// by InspectorPanelPrefix.
        /// </summary>
        public const string InspectorPanelClassPrefix = "RDLevelEditor.InspectorPanel_";

        public const string InspectorPanelPrefix = "InspectorPanel_";

        /// <summary>
        /// Ends with a period, so appending a name directly gives a dotted key; for example
        /// "editor." + "save" yields "editor.save".
        /// </summary>
        public const string EditorStringsKey = "editor.";

        /// <summary>
        /// WhiteHexColor and DefaultHexColor are six hex digits. DefaultHexColorWithAlpha has
        /// eight, the same width as every entry in defaultColorPalette, and equals that palette's
        /// last entry.
        /// </summary>
        public const string WhiteHexColor = "ffffff";

        public const string DefaultHexColor = "000000";

        public const string DefaultHexColorWithAlpha = "00000000";

        public const string NoKillOnReloadId = "noKillOnReload";

        /// <summary>
        /// MaxRowsPerPage, RoomCount and WindowCount are all 4. windowColors below is built with
        /// exactly 4 entries, matching WindowCount.
        /// </summary>
        public const int MaxRowsPerPage = 4;

        public const int RoomCount = 4;

        public const int WindowCount = 4;

        /// <summary>
        /// Has the same value as RoomCount, so in a zero-based range of RoomCount entries (0 to 3)
        /// it sits one past the last index and equals none of them.
        /// </summary>
        public const int OnTopIndex = 4;

        public const int PaletteBackground = 9;

        /// <summary>
        /// Matches the length of defaultColorPalette, whose rows hold 10, 10 and 1 strings, giving
        /// 21.
        /// </summary>
        public const int ColorPaletteSize = 21;

        public const string InternalSoundPrefix = "snd";

        /// <summary>
        /// Not readonly, so any code can assign a new color; Color is a struct, so an assignment
        /// replaces the stored value. This initializer calls RXUtils.HexToColor and runs before the
        /// static constructor body. An exception here would surface as a
        /// TypeInitializationException on first use of any static field of the class.
        /// </summary>
        public static Color NeedsReloadColor = RXUtils.HexToColor("FFC660FF");

        /// <summary>
        /// Color.white has all four components at 1. Like NeedsReloadColor, this field can be
        /// overwritten by any caller, which changes it for everyone reading it afterwards.
        /// </summary>
        public static Color NormalColor = Color.white;

        /// <summary>
        /// Together with maxPreviewSongTimeLength forms a range from 5 to 15, with the lower bound
        /// held in this constant.
        /// </summary>
        public const float minPreviewSongTimeLength = 5f;

        public const float maxPreviewSongTimeLength = 15f;

        /// <summary>
        /// These four tab and sound dictionaries are not readonly and are created empty in the
        /// static constructor. The class itself adds no entries, so a lookup finds nothing until
        /// other code fills them, and reading a missing key through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<Tab, List<LevelEventType>> levelEventTabs;

        public static Dictionary<Tab, List<LevelEventType>> hiddenEvents;

        public static Dictionary<Tab, List<RDEditorKeycode>> eventKeyCodes;

        public static Dictionary<GameSoundType, GameSoundType[]> gameSoundGroups;

        /// <summary>
        /// readonly only stops the field from being pointed at a different dictionary. The
        /// dictionary itself, like each readonly array below, can still have its contents changed
        /// by any caller, and that change is seen everywhere.
        /// </summary>
        public static readonly Dictionary<RDThemeFX, VFXInfo> VFXInfos;

        /// <summary>
        /// Some entries in the theme, character, sound, ease and event tables are written as
        /// numeric casts. C# accepts any integer cast to an enum type whether or not a named member
        /// has that value, and an unnamed value prints as a bare number from ToString.
        /// </summary>
        public static readonly RDTheme[] FunctionalThemes;

        public static readonly RDTheme[] LegacyThemes;

        /// <summary>
        /// Themes not listed in this dictionary have no entry, so callers need ContainsKey or
        /// TryGetValue rather than the indexer.
        /// </summary>
        public static readonly Dictionary<RDTheme, int> ThemeVariants;

        /// <summary>
        /// In every entry x is below y. Some themes share a pair: the train and desert themes all
        /// use -528 and 176.
        /// </summary>
        public static readonly Dictionary<RDTheme, Vector2> EditorThemeBounds;

        /// <summary>
        /// AvailableCharacters holds named members only, while some of the character lists after it
        /// mix named members with numeric casts.
        /// </summary>
        public static readonly Character[] AvailableCharacters;

        public static readonly Character[] AvailableRandomCharacters;

        public static readonly Dictionary<Character, Character[]> AvailableDialogueCharacters;

        public static readonly Character[] AvailableSpriteCharacters;

        /// <summary>
        /// AvailableCPUCharacters and availableCPUCharacters differ only in the case of their first
        /// letter, and C# treats them as two separate fields.
        /// </summary>
        public static readonly Character[] AvailableCPUCharacters;

        public static readonly SoundEffect[] BeatSounds;

        public static readonly SoundEffect[] PlaySounds;

        public static readonly SoundEffect[] ClapSoundsP1;

        public static readonly SoundEffect[] ClapSoundsP2;

        public static readonly SoundEffect[] ClapSoundsCPU;

        public static readonly CustomSoundType[] CustomSoundTypes;

        /// <summary>
        /// Unlike the readonly arrays around them, these two ease arrays can be reassigned
        /// outright, not only have their elements replaced.
        /// </summary>
        public static Ease[] availableEases;

        public static Ease[] availableEasesForShowRooms;

        public static readonly LevelEventType[] levelEventsThatUpdateTimeline;

        public static readonly NarrationCategory[] availableNarrationCategories;

        public static readonly string[] defaultColorPalette;

        public static readonly Character[] availableCPUCharacters;

        public static readonly Color[] windowColors;

        /// <summary>
        /// Not readonly, like the four dictionaries near the top. The static constructor assigns a
        /// fully filled dictionary, and reassigning the field later replaces every category at once
        /// for all readers.
        /// </summary>
        public static Dictionary<EventCategory, LevelEventType[]> eventCategories;

        /// <summary>
        /// Flags for one effect. Because VFXInfo is a struct, reading it from VFXInfos returns a
        /// copy, so code such as VFXInfos[key].hasEase = true does not compile. A changed copy has
        /// to be stored back under its key.
        /// </summary>
        public struct VFXInfo
        {
            /// <summary>
            /// Every entry in VFXInfos sets this field explicitly, to either ManyRooms or
            /// ManyRoomsAndOnTop. Flags left out of an initializer stay false.
            /// </summary>
            public RoomsUsage roomsUsage;

            /// <summary>
            /// True on each entry that has hasIntensity, and also on TileN and CustomScreenScroll,
            /// which have no intensity.
            /// </summary>
            public bool hasEase;

            public bool hasThreshold;

            public bool hasIntensity;

            /// <summary>
            /// Set only on Bloom, which is also the only entry with hasThreshold.
            /// </summary>
            public bool usesAbsoluteIntensity;

            /// <summary>
            /// Set on three effects: Diamonds, Bloom and Tutorial.
            /// </summary>
            public bool hasColor;

            public bool hasXY;

            /// <summary>
            /// Set only on WavyRows, which also has hasIntensity and hasEase.
            /// </summary>
            public bool hasSpeed;

            /// <summary>
            /// Set only on TileN and CustomScreenScroll, and both of them also set hasXY and
            /// hasEase.
            /// </summary>
            public bool usesAbsoluteXY;

            /// <summary>
            /// Entries marked legacy set no other field besides roomsUsage, so every has- flag and
            /// both uses- flags read false for them.
            /// </summary>
            public bool legacy;
        }

        /// <summary>
        /// Runs once per application domain, after the field initializers above and before the
        /// first access to any static field. If anything in it throws, the class becomes unusable
        /// and each later access throws TypeInitializationException. None of the assignments here
        /// reads another field, so their order does not affect the results.
        /// </summary>
        static RDEditorConstants()
        {
            // Created empty; nothing below adds to them.
            levelEventTabs = new Dictionary<Tab, List<LevelEventType>>();
            hiddenEvents = new Dictionary<Tab, List<LevelEventType>>();
            eventKeyCodes = new Dictionary<Tab, List<RDEditorKeycode>>();
            gameSoundGroups = new Dictionary<GameSoundType, GameSoundType[]>();
            // Uses index initializers, which call the dictionary's setter, so a repeated key would
            // silently overwrite the earlier entry instead of throwing. Effects absent from the
            // table have no entry. For those, TryGetValue returns false and yields a VFXInfo with
            // every flag false and roomsUsage at its zero value.
            VFXInfos = new Dictionary<RDThemeFX, VFXInfo>
            {
                [RDThemeFX.Vignette] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.VignetteFlicker] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.CutsceneMode] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.WavyRows] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true,
                    hasSpeed = true
                },
                [RDThemeFX.LightStripVert] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.SilhouettesOnHBeat] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.ColourfulShockwaves] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.BassDropOnHit] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.ShakeOnHeartBeat] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.ShakeOnHit] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.NumbersAbovePulses] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.FallingPetals] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.FallingPetalsInstant] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.FallingPetalsSnow] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.FallingLeaves] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Rain] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Snow] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Blizzard] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Matrix] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Diamonds] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true,
                    hasColor = true
                },
                [RDThemeFX.Confetti] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.ConfettiBurst] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Balloons] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.VHS] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Aberration] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.JPEG] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Grain] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Blur] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.RadialBlur] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Fisheye] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.HallOfMirrors] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                },
                [RDThemeFX.TileN] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasEase = true,
                    hasXY = true,
                    usesAbsoluteXY = true
                },
                [RDThemeFX.CustomScreenScroll] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasEase = true,
                    hasXY = true,
                    usesAbsoluteXY = true
                },
                [RDThemeFX.ScreenWaves] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Mosaic] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.GlassShatter] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.GlitchObstruction] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                },
                [RDThemeFX.Noise] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                },
                [RDThemeFX.HueShift] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Brightness] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Contrast] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Saturation] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.BlackAndWhite] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                },
                [RDThemeFX.Sepia] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                },
                [RDThemeFX.Bloom] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true,
                    hasColor = true,
                    hasThreshold = true,
                    usesAbsoluteIntensity = true
                },
                [RDThemeFX.OrangeBloom] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.BlueBloom] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Funk] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms
                },
                [RDThemeFX.Drawing] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Dots] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true
                },
                [RDThemeFX.Tutorial] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    hasIntensity = true,
                    hasEase = true,
                    hasColor = true
                },
                [RDThemeFX.Tile2] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    legacy = true
                },
                [RDThemeFX.Tile3] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    legacy = true
                },
                [RDThemeFX.Tile4] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop,
                    legacy = true
                },
                [RDThemeFX.ScreenScrollX] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.ScreenScroll] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.ScreenScrollSansVHS] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.ScreenScrollXSansVHS] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowGlowWhite] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowOutline] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowShadow] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowAllWhite] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowSilhouetteGlow] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.RowPlain] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.Blackout] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.MiawMiaw] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRooms,
                    legacy = true
                },
                [RDThemeFX.DisableAll] = new VFXInfo
                {
                    roomsUsage = RoomsUsage.ManyRoomsAndOnTop
                }
            };
            // An ordered array, and RDTheme.None appears at several positions. For example,
            // Array.IndexOf(FunctionalThemes, RDTheme.None) returns the first of them, 1, right
            // after AbandonedWard at 0.
            FunctionalThemes = new RDTheme[]
            {
                RDTheme.AbandonedWard, RDTheme.None, RDTheme.GardenNight, RDTheme.TrainDay, (RDTheme)73, RDTheme.TrainNight, (RDTheme)72, RDTheme.DesertDay, (RDTheme)76, RDTheme.None,
                RDTheme.NeonMuseum, RDTheme.OrientalTechno, RDTheme.None, RDTheme.InsomniacNight, (RDTheme)65292, (RDTheme)65281, (RDTheme)65311, (RDTheme)65307, (RDTheme)65306, (RDTheme)65288,
                (RDTheme)65289, (RDTheme)65339, (RDTheme)65341, (RDTheme)12304, (RDTheme)12305, (RDTheme)12290, RDTheme.TrainNight, RDTheme.CubesFalling, RDTheme.CrossesFalling, RDTheme.HallOfMirrors,
                (RDTheme)59, RDTheme.None, (RDTheme)(-3), (RDTheme)(-3), (RDTheme)(-2), (RDTheme)(-2), (RDTheme)(-2), (RDTheme)(-2), (RDTheme)(-1), (RDTheme)(-1),
                (RDTheme)(-1), (RDTheme)(-1), (RDTheme)(-1), (RDTheme)(-1), RDTheme.None, RDTheme.None, RDTheme.None, RDTheme.None, RDTheme.None, RDTheme.None,
                RDTheme.Intimate, RDTheme.Intimate, RDTheme.Intimate, RDTheme.Intimate, RDTheme.IntimateSimple
            };
            // Holds 18 themes, 10 in the first row and 8 in the second. A membership check such as
            // Array.IndexOf returns -1 for any theme not listed.
            LegacyThemes = new RDTheme[]
            {
                RDTheme.IntimateSimple, RDTheme.InsomniacNight, RDTheme.CrossesFalling, RDTheme.CubesFallingNiceBlue, RDTheme.RooftopSummer, RDTheme.RooftopAutumn, RDTheme.NightSky, RDTheme.CoffeeShopNight, RDTheme.GardenNight, RDTheme.TrainNight,
                RDTheme.DesertNight, RDTheme.HospitalWardNight, RDTheme.ColeWardSunrise, RDTheme.SkylineBlue, RDTheme.FloatingHeartWithCubes, RDTheme.FloatingHeartBrokenWithCubes, RDTheme.StadiumStormy, RDTheme.AthleteWardNight
            };
            // The brace-pair initializer form calls Add, which throws ArgumentException on a
            // duplicate key, so listing a theme twice would make the static constructor fail. Of
            // the 17 entries, only RDTheme.Rooftop maps to 3; the rest map to 2.
            ThemeVariants = new Dictionary<RDTheme, int>
            {
                { RDTheme.Intimate, 2 },
                { RDTheme.InsomniacDay, 2 },
                { RDTheme.CrossesStraight, 2 },
                { RDTheme.CubesFalling, 2 },
                { RDTheme.Rooftop, 3 },
                { RDTheme.Sky, 2 },
                { RDTheme.CoffeeShop, 2 },
                { RDTheme.Garden, 2 },
                { RDTheme.TrainDay, 2 },
                { RDTheme.DesertDay, 2 },
                { RDTheme.HospitalWard, 2 },
                { RDTheme.ColeWardNight, 2 },
                { RDTheme.Skyline, 2 },
                { RDTheme.FloatingHeart, 2 },
                { RDTheme.FloatingHeartBroken, 2 },
                { RDTheme.Stadium, 2 },
                { RDTheme.AthleteWard, 2 }
            };
            // Index initializers again, so a repeated theme would overwrite the earlier pair.
            // Thirteen themes have entries. RollerDisco has the widest span, from -1000 to 1000,
            // and RecordsRoom is the only entry whose y is 0.
            EditorThemeBounds = new Dictionary<RDTheme, Vector2>
            {
                [RDTheme.TrainDay] = new Vector2(-528f, 176f),
                [RDTheme.TrainNight] = new Vector2(-528f, 176f),
                [RDTheme.DesertDay] = new Vector2(-528f, 176f),
                [RDTheme.DesertNight] = new Vector2(-528f, 176f),
                [RDTheme.HospitalWard] = new Vector2(-490f, 1172f),
                [RDTheme.PaigeOffice] = new Vector2(-358f, 42f),
                [RDTheme.Basement] = new Vector2(-32f, 320f),
                [RDTheme.RollerDisco] = new Vector2(-1000f, 1000f),
                [RDTheme.AthleteWard] = new Vector2(0f, 732f),
                [RDTheme.AthleteWardNight] = new Vector2(0f, 732f),
                [RDTheme.Airport] = new Vector2(0f, 248f),
                [RDTheme.RecordsRoom] = new Vector2(-475f, 0f),
                [RDTheme.AbandonedWard] = new Vector2(-42f, 706f)
            };
            // Holds 47 named characters in written order. Any code that stores a position in this
            // array depends on that order staying unchanged.
            AvailableCharacters = new Character[]
            {
                Character.Samurai, Character.Boy, Character.Girl, Character.SamuraiBoss, Character.Farmer, Character.Paige, Character.HoodieBoy, Character.SmokinBarista, Character.Politician, Character.MrStevenson, Character.MrsStevenson,
                Character.Miner, Character.Athlete, Character.Mark, Character.Cockatiel, Character.Parrot, Character.Owl, Character.Oriole, Character.Lucia, Character.Bodybuilder, Character.Barista, Character.SamuraiBlue, Character.SamuraiYellow, Character.SamuraiGreen,
                Character.SamuraiBaseball, Character.SamuraiPirate, Character.BoyTangzhuang, Character.BoyRaya, Character.GirlCNY, Character.SamuraiBossAlt, Character.HoodieBoyBlue, Character.MrStevensonTango, Character.MrsStevensonTango, Character.AthleteAlt,
                Character.Beat, Character.Quaver, Character.Clef, Character.Treble, Character.Rin, Character.Buro, Character.Marija, Character.Wren, Character.Canary, Character.Saturday, Character.Allison, Character.Sophia, Character.Lune
            };
            // Holds 19 entries, with Character.Samurai at two adjacent positions. Code that picks
            // by position sees both of those positions.
            AvailableRandomCharacters = new Character[]
            {
                (Character)256,
                (Character)512,
                (Character)768,
                (Character)1024,
                (Character)1536,
                (Character)2048,
                (Character)3072,
                (Character)4096,
                (Character)25600,
                Character.Samurai,
                Character.Samurai,
                (Character)(-256),
                (Character)511,
                (Character)(-512),
                (Character)767,
                (Character)(-2560000),
                (Character)(-2559489),
                (Character)255,
                (Character)(-256)
            };
            // Only Paige and Barista have keys. Paige maps to two characters, and Barista maps to
            // four, including Barista itself. Any other character needs TryGetValue to avoid
            // KeyNotFoundException.
            AvailableDialogueCharacters = new Dictionary<Character, Character[]>
            {
                [Character.Paige] = new Character[2]
                {
                    Character.Ian,
                    Character.Edega
                },
                [Character.Barista] = new Character[4]
                {
                    Character.SamuraiGirl,
                    (Character)130,
                    Character.Barista,
                    Character.MrsStevenson
                }
            };
            // Holds 14 named sprite characters, ten in the first row and four in the second.
            AvailableSpriteCharacters = new Character[]
            {
                Character.DancingCouple, Character.NicoleMints, Character.NicoleCigs, Character.NicoleCoffee, Character.ColeGuitar, Character.ColeSynth, Character.Controller, Character.LuckyBaseball, Character.LuckyJersey, Character.LuckyIce,
                Character.LuckyBag, Character.BookEdega, Character.BookEye, Character.BookDiary
            };
            // Built with an explicit length of 5, and the compiler checks that length against the
            // number of initializer values, so adding a sixth value needs the length changed too.
            // The same rule applies to the other arrays here declared with a size.
            AvailableCPUCharacters = new Character[5]
            {
                (Character)26880,
                (Character)28416,
                (Character)28672,
                (Character)23296,
                (Character)23808
            };
            // Holds 34 entries, mixing numeric casts with named members. Some named members, such
            // as SoundEffect.None and SoundEffect.Shaker, appear at more than one position.
            BeatSounds = new SoundEffect[]
            {
                (SoundEffect)412316860, (SoundEffect)1070487044, (SoundEffect)103079215, (SoundEffect)1071355265, (SoundEffect)1511828488, (SoundEffect)1071856484, (SoundEffect)(-446676599), (SoundEffect)1072374480, (SoundEffect)1958505087, (SoundEffect)1072699539,
                (SoundEffect)(-1271310320), (SoundEffect)1072854728, (SoundEffect)584115552, (SoundEffect)1073019355, (SoundEffect)1511828488, (SoundEffect)1073167204, SoundEffect.None, SoundEffect.ClosedHat, SoundEffect.TomMidB, SoundEffect.Stick,
                SoundEffect.None, SoundEffect.Shaker, SoundEffect.Stick, SoundEffect.NotFound, SoundEffect.NotFound, SoundEffect.None, SoundEffect.Shaker, SoundEffect.ShakerHi, SoundEffect.Stick, SoundEffect.ShakerHi,
                SoundEffect.Shaker, SoundEffect.None, SoundEffect.KickChroma, SoundEffect.ClapHitEcho
            };
            // Holds 32 named sounds in written order: three rows of ten and one of two.
            PlaySounds = new SoundEffect[]
            {
                SoundEffect.MistakeSmall3, SoundEffect.MistakeBig, SoundEffect.InsomniacVirusCue, SoundEffect.Switch, SoundEffect.Vibraslap, SoundEffect.Squareshot, SoundEffect.Triangleshot1, SoundEffect.Triangleshot2, SoundEffect.Triangleshot3, SoundEffect.Triangleshot4,
                SoundEffect.FreezeshotTick, SoundEffect.FreezeshotCymbal, SoundEffect.BurnshotCymbal, SoundEffect.HoldshotCue, SoundEffect.HoldshotClapShortEnd, SoundEffect.HoldshotClapLongEnd, SoundEffect.OttoActivate, SoundEffect.OttoDeactivate, SoundEffect.MetronomeClickLow, SoundEffect.MetronomeClickMid,
                SoundEffect.MetronomeClickHigh, SoundEffect.SyncoModifierOn, SoundEffect.SyncoModifierOff, SoundEffect.SyncoFirstPulse, SoundEffect.SyncoPull, SoundEffect.SyncoRelease, SoundEffect.SyncopationBeepLow, SoundEffect.SyncopationBeepMid, SoundEffect.SyncopationBeepHigh, SoundEffect.RefereeLow,
                SoundEffect.RefereeShort, SoundEffect.RefereeHigh
            };
            // ClapSoundsP1 and ClapSoundsP2 hold seven entries each and share
            // SoundEffect.SnareHouse. ClapSoundsCPU holds the single ClapHitCPU.
            ClapSoundsP1 = new SoundEffect[]
            {
                SoundEffect.ClapHit, SoundEffect.ReverbClap, SoundEffect.ClapHitEcho, SoundEffect.ClapHitMassivePreEcho, SoundEffect.SnareAcoustic2, SoundEffect.SnareHouse, SoundEffect.SnareVapor
            };
            ClapSoundsP2 = new SoundEffect[]
            {
                SoundEffect.SnareHouse, SoundEffect.SyncoModifierOff, SoundEffect.SyncoModifierOn, SoundEffect.SyncoPull, SoundEffect.Triangleshot3, SoundEffect.SyncoFirstPulse, SoundEffect.RefereeHigh
            };
            ClapSoundsCPU = new SoundEffect[1]
            {
                SoundEffect.ClapHitCPU
            };
            // Its length of 5 is fixed by the explicit size. The last two entries are named
            // members and the first three are casts.
            CustomSoundTypes = new CustomSoundType[5]
            {
                (CustomSoundType)(-3),
                (CustomSoundType)(-2),
                (CustomSoundType)(-1),
                CustomSoundType.MusicSound,
                CustomSoundType.BeatSound
            };
            // Holds 31 DOTween Ease values, and several positions hold the same value.
            // availableEasesForShowRooms below is a separate array of 32 entries.
            availableEases = new Ease[]
            {
                (Ease)0, (Ease)0, (Ease)0, (Ease)65536, (Ease)0, (Ease)72, (Ease)2687064, (Ease)612, (Ease)0, (Ease)0,
                (Ease)3408484, (Ease)5636096, (Ease)6226003, (Ease)4522070, (Ease)5439570, (Ease)5177417, (Ease)6225998, (Ease)5111881, (Ease)5177414, (Ease)0,
                (Ease)(-17890115), (Ease)65536, (Ease)0, (Ease)0, (Ease)0, (Ease)0, (Ease)63, (Ease)0, (Ease)4, (Ease)2,
                (Ease)0
            };
            availableEasesForShowRooms = new Ease[]
            {
                (Ease)4, (Ease)0, (Ease)22, (Ease)23, (Ease)24, (Ease)25, (Ease)15, (Ease)18, (Ease)31, (Ease)20,
                (Ease)1, (Ease)2, (Ease)4, (Ease)14, (Ease)1125457166, (Ease)1125472384, (Ease)1125490649, (Ease)1125559127, (Ease)1125563689, (Ease)1125580426, (Ease)1125600212, (Ease)0, (Ease)7864365, (Ease)6553717,
                (Ease)7471202, (Ease)0, (Ease)306, (Ease)305, (Ease)304, (Ease)303, (Ease)310, (Ease)309
            };
            // Four event types. A check with Array.IndexOf or Contains scans linearly, at most
            // four comparisons.
            levelEventsThatUpdateTimeline = new LevelEventType[]
            {
                (LevelEventType)1924145349, (LevelEventType)1073844584, (LevelEventType)378, (LevelEventType)379
            };
            // Four categories, all written as numeric casts.
            availableNarrationCategories = new NarrationCategory[]
            {
                (NarrationCategory)(-4), (NarrationCategory)(-3), (NarrationCategory)(-2), (NarrationCategory)(-1)
            };
            // Twenty-one hex strings of eight digits each, matching ColorPaletteSize. The first
            // twenty end in ff, and the last is "00000000", the same as DefaultHexColorWithAlpha.
            // Replacing an element changes this default for every later reader.
            defaultColorPalette = new string[]
            {
                "000000ff", "ffffffff", "7f7f7fff", "c3c3c3ff", "880015ff", "b97a57ff", "ff0000ff", "ffaec9ff", "ff7f27ff", "ffc90eff",
                "fff200ff", "efe4b0ff", "22b14cff", "b5e61dff", "00a2e8ff", "99d9eaff", "3f48ccff", "7092beff", "a349a4ff", "c8bfe7ff",
                "00000000"
            };
            // Built as its own array with the same five values as AvailableCPUCharacters. The two
            // start equal element by element but are different objects, so changing an element of
            // one leaves the other as it was.
            availableCPUCharacters = new Character[5]
            {
                (Character)26880,
                (Character)28416,
                (Character)28672,
                (Character)23296,
                (Character)23808
            };
            // Four colors, one per window given a WindowCount of 4. Each is parsed from a
            // six-digit hex string by RXUtils.HexToColor during class initialization.
            windowColors = new Color[4]
            {
                RXUtils.HexToColor("FFBB00"),
                RXUtils.HexToColor("FF66BB"),
                RXUtils.HexToColor("33dd99"),
                RXUtils.HexToColor("8455e0")
            };
            // Built with brace-pair initializers that call Add, so a repeated EventCategory key
            // would throw ArgumentException inside the static constructor. The arrays range from 3
            // entries (Utility and Song) to 20 (EventCategory.None). Values can repeat within one
            // array, as LevelEventType.PlaySong does under RowFX.
            eventCategories = new Dictionary<EventCategory, LevelEventType[]>
            {
                {
                    EventCategory.Gameplay,
                    new LevelEventType[10]
                    {
                        LevelEventType.HideRow,
                        LevelEventType.ChangePlayersRows,
                        LevelEventType.FinishLevel,
                        LevelEventType.ShowHands,
                        LevelEventType.SetHandOwner,
                        LevelEventType.SetHeartExplodeVolume,
                        LevelEventType.SetHeartExplodeInterval,
                        LevelEventType.SayReadyGetSetGo,
                        LevelEventType.SetCountingSound,
                        LevelEventType.SetPlayStyle
                    }
                },
                {
                    EventCategory.RowFX,
                    new LevelEventType[7]
                    {
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.None,
                        LevelEventType.None
                    }
                },
                {
                    EventCategory.CamFX,
                    new LevelEventType[5]
                    {
                        (LevelEventType)2105540608,
                        (LevelEventType)85892584,
                        (LevelEventType)1099038730,
                        (LevelEventType)119062654,
                        (LevelEventType)(-1858076671)
                    }
                },
                {
                    EventCategory.VisualFX,
                    new LevelEventType[10]
                    {
                        (LevelEventType)(-65537),
                        (LevelEventType)(-65537),
                        (LevelEventType)(-65537),
                        (LevelEventType)(-1),
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong,
                        LevelEventType.PlaySong
                    }
                },
                {
                    EventCategory.Environment,
                    new LevelEventType[6]
                    {
                        LevelEventType.SetTheme,
                        LevelEventType.SetBackgroundColor,
                        LevelEventType.SetForeground,
                        LevelEventType.SetSpeed,
                        LevelEventType.Flash,
                        LevelEventType.CustomFlash
                    }
                },
                {
                    EventCategory.Text,
                    new LevelEventType[4]
                    {
                        (LevelEventType)(-262145),
                        (LevelEventType)(-262145),
                        (LevelEventType)(-262145),
                        (LevelEventType)(-196609)
                    }
                },
                {
                    EventCategory.Utility,
                    new LevelEventType[3]
                    {
                        (LevelEventType)(-1807613950),
                        (LevelEventType)77264142,
                        (LevelEventType)276824065
                    }
                },
                {
                    EventCategory.Song,
                    new LevelEventType[3]
                    {
                        LevelEventType.ShowDialogue,
                        LevelEventType.ShowStatusSign,
                        LevelEventType.FloatingText
                    }
                },
                {
                    EventCategory.Sounds,
                    new LevelEventType[6]
                    {
                        (LevelEventType)4587623,
                        (LevelEventType)7077993,
                        (LevelEventType)4784229,
                        (LevelEventType)6684782,
                        (LevelEventType)111,
                        (LevelEventType)416
                    }
                },
                {
                    EventCategory.None,
                    new LevelEventType[20]
                    {
                        LevelEventType.FlipScreen,
                        LevelEventType.SetForeground,
                        LevelEventType.None,
                        LevelEventType.PlaySong,
                        LevelEventType.SetCrotchetsPerBar,
                        LevelEventType.PlaySound,
                        LevelEventType.None,
                        LevelEventType.PlaySong,
                        LevelEventType.SetCrotchetsPerBar,
                        LevelEventType.PlaySound,
                        LevelEventType.SetBeatsPerMinute,
                        LevelEventType.SetClapSounds,
                        LevelEventType.SetHeartExplodeVolume,
                        LevelEventType.SetHeartExplodeInterval,
                        LevelEventType.SayReadyGetSetGo,
                        LevelEventType.SetGameSound,
                        LevelEventType.SetBeatSound,
                        LevelEventType.AddClassicBeat,
                        LevelEventType.AddOneshotBeat,
                        LevelEventType.SetRowXs
                    }
                }
            };
        }
    }
}
