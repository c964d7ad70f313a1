/*
 * Converts a level between its parsed dictionary form and an in-memory model, and writes that
 * model back out as text. The dictionary constructor puts rows, decorations and events into their
 * own lists and also into levelEvents. It then reads conditionals, bookmarks and a 21-slot color
 * palette, adds compatibility mods based on the settings version, and sorts the events by
 * sortOrder. Encode walks the same lists in a fixed order into a static StringBuilder, setting the
 * static RDEditorUtils.IndentationLevel before each piece. The static fields current,
 * decodingFailed and encodingLevelEvents are shared by every load and save, and the lookup methods
 * search levelEvents for song and tempo data.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
using System.Text;
using System;

namespace RDLevelEditor
{
    public partial class RDLevelData
    {
        /// <summary>
        /// Shared output buffer for Encode, which clears it at the start of each call; the large
        /// initial capacity lets a typical level be written without the builder growing.
        /// </summary>
        public static StringBuilder encode = new StringBuilder(100000);
        public static StringBuilder eventEncode = new StringBuilder(1000);
        /// <summary>
        /// Set by the dictionary constructor before any decoding happens, so it refers to the
        /// object being built even when that constructor returns early after an error.
        /// </summary>
        public static RDLevelData current;
        /// <summary>
        /// Static and shared by every load: a successful decode sets it to false, and each failing
        /// branch sets it to true, so it only describes the most recent decode.
        /// </summary>
        public static bool decodingFailed;
        /// <summary>
        /// True only while Encode writes the "events" array, and false before and after it, so code
        /// running inside an event's Encode can tell which section is being written.
        /// </summary>
        public static bool encodingLevelEvents;

        public List<LevelEvent_Base> levelEvents;
        public List<LevelEvent_MakeRow> rows;
        public List<LevelEvent_MakeSprite> sprites;
        public List<Conditional> conditionals = new List<Conditional>();
        public List<BookmarkData> bookmarks = new List<BookmarkData>();
        /// <summary>
        /// Holds 21 slots, which Encode writes out in full; slots that decoding never fills stay
        /// null and are written as empty strings.
        /// </summary>
        public string[] colorPalette = new string[21];

        public RDLevelSettings settings;

        public int errorStatus;
        public LevelErrorName errorName;
        public bool usesWindowDance;
        public bool resizesWindow;
        /// <summary>
        /// Starts at 1 and is only raised while decoding, to one more than the highest window index
        /// found on an active window-dance event.
        /// </summary>
        public int windowCount = 1;

        public RDLevelData()
        {
            // The number passed here is replaced by the settings from the file, or by a new
            // settings object, when the dictionary constructor runs.
            settings = new RDLevelSettings(65);
            rows = new List<LevelEvent_MakeRow>();
            sprites = new List<LevelEvent_MakeSprite>();
            levelEvents = new List<LevelEvent_Base>();
            conditionals = new List<Conditional>();
            bookmarks = new List<BookmarkData>();
            colorPalette = new string[21];
        }

        public RDLevelData(RDLevelSettings settings, List<LevelEvent_MakeRow> rows, List<LevelEvent_Base> levelEvents,
            List<Conditional> conditionals, List<LevelEvent_MakeSprite> sprites, List<BookmarkData> bookmarks,
            string[] colorPalette)
        {
            // The lists and the array are stored by reference, so the caller and this object share
            // them and later edits are visible to both.
            this.settings = settings;
            this.rows = rows;
            this.sprites = sprites;
            this.levelEvents = levelEvents;
            this.conditionals = conditionals;
            this.bookmarks = bookmarks;
            this.colorPalette = colorPalette;
        }

        /// <summary>
        /// Chains to the parameterless constructor so that every list exists before decoding
        /// appends to it. The "rows" and "events" keys are read without a presence check, so a
        /// dictionary missing either one throws, while the other sections are optional.
        /// onlyActiveEvents drops inactive events, and onlySettings stops right after the first
        /// PlaySong event that is kept.
        /// </summary>
        public RDLevelData(Dictionary<string, object> rootDict, bool onlyActiveEvents, bool onlySettings = false) : this()
        {
            object conditionalsValue;

            errorName = LevelErrorName.None;
            current = this;
            if (rootDict.ContainsKey("settings"))
            {
                try
                {
                    Dictionary<string, object> settingsDict = rootDict["settings"] as Dictionary<string, object>;
                    // Any exception from the cast or from Decode ends construction here, leaving
                    // the rows, events and the remaining sections empty.
                    settings.Decode(settingsDict);
                }
                catch
                {
                    Debug.LogWarning("Error loading RDLevelSettings");
                    decodingFailed = true;
                    errorName = LevelErrorName.LevelSettingsNull;
                    return;
                }
            }
            else
            {
                Debug.Log("THIS IS r1??? Calling setup.");
                settings = new RDLevelSettings(1);
            }
            // Each row becomes a MakeRow event that is stored both in levelEvents and in rows, so
            // both lists refer to the same object.
            foreach (Dictionary<string, object> rowDict in (rootDict["rows"] as List<object>))
            {
                LevelEvent_MakeRow levelEvent_MakeRow = new LevelEvent_MakeRow();
                levelEvent_MakeRow.Decode(rowDict);
                levelEvents.Add(levelEvent_MakeRow);
                rows.Add(levelEvent_MakeRow);
            }
            if (rootDict.ContainsKey("decorations"))
            {
                foreach (Dictionary<string, object> decorationDict in (rootDict["decorations"] as List<object>))
                {
                    LevelEvent_MakeSprite levelEvent_MakeSprite = new LevelEvent_MakeSprite();
                    levelEvent_MakeSprite.Decode(decorationDict);
                    levelEvents.Add(levelEvent_MakeSprite);
                    sprites.Add(levelEvent_MakeSprite);
                }
            }
            // This static list is shared across loads and is emptied before this level's events
            // are decoded.
            InspectorPanel_SetVFXPreset.legacyPresetsInLevel.Clear();
            foreach (Dictionary<string, object> eventDict in (rootDict["events"] as List<object>))
            {
                string debugOut = "";
                foreach (string key in eventDict.Keys)
                    debugOut += $"{key}: {eventDict[key]} | ";
                LevelEvent_Base levelEvent_Base = null;
                //Hide experimental events
                if ((levelEvent_Base is LevelEvent_WindowResize) && scnGame.levelToLoadSource == LevelSource.ExternalPath && !RDBase.isDev)
                    continue;
                string typeName = eventDict["type"] as string;
                // The type is found by name, so an entry of type "Move" resolves to
                // RDLevelEditor.LevelEvent_Move.
                string typeString = "RDLevelEditor.LevelEvent_" + typeName;
                Type type = Type.GetType(typeString);
                // An unknown type name, or a type that does not derive from LevelEvent_Base, is
                // logged and skipped, and the load goes on.
                if (type == null || !type.IsSubclassOf(typeof(LevelEvent_Base)))
                {
                    Debug.LogWarning("Error instancing LevelEvent class: " + typeString);
                }
                else
                {
                    levelEvent_Base = (LevelEvent_Base)Activator.CreateInstance(type);
                    levelEvent_Base.Decode(eventDict);
                    // Window tracking counts only active window-dance events, even when inactive
                    // events are being kept.
                    if (levelEvent_Base.usesWindowDance && levelEvent_Base.active)
                    {
                        int thisWindow = 0;
                        if (levelEvent_Base is LevelEvent_NewWindowDance)
                            thisWindow = (levelEvent_Base as LevelEvent_NewWindowDance).window;
                        else if (levelEvent_Base is LevelEvent_WindowResize)
                            thisWindow = (levelEvent_Base as LevelEvent_WindowResize).window;
                        else if (levelEvent_Base is LevelEvent_SetWindowContent)
                            thisWindow = (levelEvent_Base as LevelEvent_SetWindowContent).window;
                        else if (levelEvent_Base is LevelEvent_RenameWindow)
                            thisWindow = (levelEvent_Base as LevelEvent_RenameWindow).window;
                        else if (levelEvent_Base is LevelEvent_HideWindow)
                            thisWindow = (levelEvent_Base as LevelEvent_HideWindow).window;
                        // An event on window 2 raises windowCount to 3, and a lower index never
                        // lowers it.
                        windowCount = Mathf.Max(windowCount, thisWindow + 1);
                        usesWindowDance = true;
                    }
                    if (levelEvent_Base.active || !onlyActiveEvents)
                    {
                        levelEvents.Add(levelEvent_Base);
                        // With onlySettings set, decoding stops at the first kept PlaySong event
                        // and still counts as a success. Later events, conditionals, bookmarks,
                        // the palette, the mod list and the sorting are all skipped.
                        if (levelEvent_Base is LevelEvent_PlaySong && onlySettings)
                        {
                            decodingFailed = false;
                            return;
                        }
                    }
                }
            }
            if (rootDict.TryGetValue("conditionals", out conditionalsValue))
            {
                List<object> conditionalDicts = conditionalsValue as List<object>;
                var conditionalsInfo = GC.conditionalsInfo;
                foreach (Dictionary<string, object> conditional in conditionalDicts)
                {
                    try
                    {
                        // The first conditional that fails to decode stops the whole constructor,
                        // so the bookmarks, the palette and the mods are never read.
                        this.conditionals.Add(Conditional.Decode(conditional));
                    }
                    catch (Exception ex4)
                    {
                        Debug.LogWarning("Error adding conditional, see following exception:");
                        Debug.LogException(ex4);
                        decodingFailed = true;
                        errorName = LevelErrorName.LevelDataNull;
                        return;
                    }
                }
            }
            if (rootDict.ContainsKey("bookmarks"))
            {
                foreach (Dictionary<string, object> bookmark in (rootDict["bookmarks"] as List<object>))
                {
                    try
                    {
                        // The direct (int) casts need the values to be boxed ints and throw on any
                        // other type, while Convert.ToSingle accepts any numeric type for the
                        // beat.
                        BarAndBeat barAndBeat = new BarAndBeat((int)bookmark["bar"], Convert.ToSingle(bookmark["beat"]));
                        bookmarks.Add(new BookmarkData(barAndBeat, (int)bookmark["color"]));
                    }
                    catch (Exception ex2)
                    {
                        Debug.LogError("Error adding bookmarks " + ex2);
                        decodingFailed = true;
                        errorName = LevelErrorName.LevelEventsNull;
                        return;
                    }
                }
            }
            if (rootDict.ContainsKey("colorPalette"))
            {
                List<object> paletteEntries = rootDict["colorPalette"] as List<object>;
                int paletteIndex = 0;
                // Entries fill the slots in order. Anything after the 21st entry is ignored, and a
                // shorter list leaves the remaining slots null.
                foreach (string colorText in paletteEntries)
                {
                    try
                    {
                        colorPalette[paletteIndex] = RDEditorUtils.DecodeColor(colorText, true);
                        paletteIndex++;
                        if (paletteIndex >= 21)
                        {
                            break;
                        }
                    }
                    catch (Exception ex3)
                    {
                        Debug.LogError("Error adding color palette colors " + ex3);
                        decodingFailed = true;
                        errorName = LevelErrorName.LevelEventsNull;
                        return;
                    }
                }
            }
            else
            {
                // When the palette key is missing, the array reference is replaced by the default
                // palette.
                colorPalette = RDEditorConstants.defaultColorPalette;
            }
            RDBaseDllDummy.printes("version is " + settings.version);
            string[] mods = settings.mods;
            List<string> modList = ((mods != null) ? mods.ToList<string>() : new List<string>());
            // For example, a level at version 46 gets both booleansDefaultToTrue and
            // classicHitParticles added to whatever mods it already lists.
            if (settings.version < 47)
                modList.Add("booleansDefaultToTrue");
            if (settings.version < 49)
                modList.Add("classicHitParticles");
            // The two tag-related mods are only considered when at least one event carries a tag
            // that is not blank.
            if (levelEvents.Any((LevelEvent_Base x) => !string.IsNullOrWhiteSpace((x != null) ? x.tag : null)))
            {
                if (settings.version < 53)
                    modList.Add("legacyTaggedEvents");
                if (settings.version < 62)
                    modList.Add("runTaggedEventsWhileScrubbing");
            }
            settings.mods = modList.ToArray();
            // OrderBy is a stable sort, so events with the same sortOrder keep their insertion
            // order: rows first, then decorations, then the events as they appeared in the file.
            levelEvents = levelEvents.OrderBy((LevelEvent_Base o) => o.sortOrder).ToList();
            decodingFailed = false;
        }

        /// <summary>
        /// Removes AdvanceText events whose id matches no FloatingText. Then it gives each repeated
        /// FloatingText id, after its first use, the smallest non-negative id that none of the
        /// FloatingTexts had at the start. That id comes from uniqueFloatingIds, which is never updated, so two
        /// duplicates can get the same new id. For example, ids {0, 0, 0} become 0, 1, 1.
        /// </summary>
        private void FixFloatingAndAdvanceLevelEvents()
        {
            List<int> floatingIds = new List<int>();
            List<int> advanceIds = new List<int>();
            List<LevelEvent_FloatingText> floatingTexts = new List<LevelEvent_FloatingText>();
            List<LevelEvent_AdvanceText> advanceTexts = new List<LevelEvent_AdvanceText>();
            foreach (LevelEvent_Base levelEvent_Base in levelEvents)
            {
                LevelEvent_FloatingText levelEvent_FloatingText = levelEvent_Base as LevelEvent_FloatingText;
                if (levelEvent_FloatingText != null)
                {
                    floatingTexts.Add(levelEvent_FloatingText);
                    floatingIds.Add(levelEvent_FloatingText.id);
                }
                LevelEvent_AdvanceText levelEvent_AdvanceText = levelEvent_Base as LevelEvent_AdvanceText;
                if (levelEvent_AdvanceText != null)
                {
                    advanceTexts.Add(levelEvent_AdvanceText);
                    advanceIds.Add(levelEvent_AdvanceText.id);
                }
            }
            // The distinct lists drive both steps below. An AdvanceText id is an orphan when no
            // FloatingText has that id.
            List<int> uniqueFloatingIds = floatingIds.Distinct<int>().ToList<int>();
            List<int> uniqueAdvanceIds = advanceIds.Distinct<int>().ToList<int>();
            List<int> orphanAdvanceIds = new List<int>();
            foreach (int advanceId in uniqueAdvanceIds)
            {
                if (!uniqueFloatingIds.Contains(advanceId))
                {
                    orphanAdvanceIds.Add(advanceId);
                }
            }
            // Every AdvanceText carrying an orphan id is removed, not just the first one.
            foreach (LevelEvent_AdvanceText advanceText in advanceTexts)
            {
                if (orphanAdvanceIds.Contains(advanceText.id))
                {
                    RDBaseDllDummy.printes("advanceTextToDelete: " + advanceText.id);
                    // Removing from levelEvents is allowed here because the loop runs over advanceTexts,
                    // not levelEvents.
                    levelEvents.Remove(advanceText);
                }
            }
            // Duplicates exist exactly when removing repeats shortens the list; for example, ids
            // {3, 3} give 1 distinct id against 2 in total.
            if (uniqueFloatingIds.Count != floatingIds.Count)
            {
                RDBaseDllDummy.printes("All FloatingTexts id's are not unique");
                List<int> seenFloatingIds = new List<int>();
                foreach (LevelEvent_FloatingText levelEvent_FloatingText2 in floatingTexts)
                {
                    RDBaseDllDummy.printes("fe.id = " + levelEvent_FloatingText2.id);
                    if (seenFloatingIds.Contains(levelEvent_FloatingText2.id))
                    {
                        // The search starts at -1, so the first candidate it checks is 0.
                        int newId = -1;
                        for (; ; )
                        {
                            newId++;
                            if (!uniqueFloatingIds.Contains(newId))
                            {
                                break;
                            }
                        }
                        RDBaseDllDummy.printes("reassigning to: " + newId);
                        levelEvent_FloatingText2.id = newId;
                    }
                    // The id recorded here is the one after any reassignment, so later events are
                    // compared with the new id.
                    seenFloatingIds.Add(levelEvent_FloatingText2.id);
                }
            }
        }

        /// <summary>
        /// Sections are written in a fixed order: settings, rows, decorations, events,
        /// conditionals, bookmarks, colorPalette. The static IndentationLevel is set to the depth
        /// of each piece before that piece is written. The returned string is copied out of the
        /// shared builder, so the next call to Encode does not change it.
        /// </summary>
        public string Encode()
        {
            DateTime utcNow = DateTime.UtcNow;
            string newLine = Environment.NewLine;
            RDEditorUtils.IndentationLevel = 0;
            encodingLevelEvents = false;
            // Setting Length to 0 empties the buffer from any earlier call while keeping its
            // capacity.
            encode.Length = 0;
            encode.Append(RDEditorUtils.OpenDictionary());
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.OpenDictionary("settings", false));
            encode.Append(settings.Encode(false));
            encode.Append(RDEditorUtils.CloseDictionary(false));
            encode.Append(RDEditorUtils.OpenArray("rows", false));
            int rowIndex = 0;
            foreach (LevelEvent_MakeRow levelEvent_MakeRow in rows)
            {
                RDEditorUtils.IndentationLevel = 2;
                // Rows are renumbered to their position in the list as they are written, so gaps
                // or repeats in earlier row numbers disappear from the output.
                levelEvent_MakeRow.row = rowIndex;
                encode.Append(RDEditorUtils.Indentation + "{ " + levelEvent_MakeRow.Encode() + " }," + Environment.NewLine);
                rowIndex++;
            }
            if (rowIndex > 0)
            {
                // Removes the comma after the last entry. With a two-character newline, the last 3
                // characters ",\r\n" are cut, and then a newline is added back.
                encode.Length -= Environment.NewLine.Length + 1;
                encode.Append(Environment.NewLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(false));
            encode.Append(RDEditorUtils.OpenArray("decorations", false));
            int decorationIndex = 0;
            foreach (LevelEvent_MakeSprite levelEvent_MakeSprite in sprites)
            {
                RDEditorUtils.IndentationLevel = 2;
                // Decorations are renumbered by list position in the same way as rows, through
                // their own row field.
                levelEvent_MakeSprite.row = decorationIndex;
                encode.Append(RDEditorUtils.Indentation + "{ " + levelEvent_MakeSprite.Encode() + " }," + Environment.NewLine);
                decorationIndex++;
            }
            if (decorationIndex > 0)
            {
                encode.Length -= Environment.NewLine.Length + 1;
                encode.Append(Environment.NewLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(false));
            encodingLevelEvents = true;
            encode.Append(RDEditorUtils.OpenArray("events", false));
            int eventCount = 0;
            foreach (LevelEvent_Base levelEvent_Base in levelEvents)
            {
                // Rows and decorations are already written in their own arrays, and base events
                // are skipped, so none of them appear again under "events".
                if (!levelEvent_Base.isBaseEvent && !(levelEvent_Base is LevelEvent_MakeRow) && !(levelEvent_Base is LevelEvent_MakeSprite))
                {
                    RDEditorUtils.IndentationLevel = 2;
                    int eventStart = encode.Length;
                    encode.Append(RDEditorUtils.Indentation + "{ ");
                    // Indentation is set to 0 while the event writes its fields, so each event
                    // stays on one line inside its braces.
                    RDEditorUtils.IndentationLevel = 0;
                    // A null event would throw on this call before the null check below is
                    // reached. An empty result has its "{ " removed again, and it is not
                    // counted.
                    string eventText = levelEvent_Base.Encode();
                    if (levelEvent_Base == null || string.IsNullOrEmpty(eventText))
                    {
                        encode.Length = eventStart;
                        Debug.Log("Error encoding event.");
                    }
                    else
                    {
                        encode.Append(eventText);
                        RDEditorUtils.IndentationLevel = 2;
                        encode.Append(" },");
                        encode.Append(Environment.NewLine);
                        // Only events that were actually written are counted, so the
                        // trailing-comma trim below runs only when at least one event remains.
                        eventCount++;
                    }
                }
            }
            if (eventCount > 0)
            {
                encode.Length -= Environment.NewLine.Length + 1;
                encode.Append(Environment.NewLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(false));
            encodingLevelEvents = false;
            encode.Append(RDEditorUtils.OpenArray("conditionals", false));
            bool anyConditionals = false;
            foreach (Conditional conditional in conditionals)
            {
                RDEditorUtils.IndentationLevel = 2;
                encode.Append(RDEditorUtils.Indentation + "{ ");
                RDEditorUtils.IndentationLevel = 0;
                string conditionalText = conditional.Encode();
                // A conditional that encodes to an empty string is still written, as "{ },", and
                // still counts toward the trim below.
                if (!string.IsNullOrEmpty(conditionalText))
                {
                    encode.Append(conditionalText);
                }
                RDEditorUtils.IndentationLevel = 2;
                encode.Append("},");
                encode.Append(Environment.NewLine);
                anyConditionals = true;
            }
            if (anyConditionals)
            {
                encode.Length -= Environment.NewLine.Length + 1;
                encode.Append(Environment.NewLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(false));
            encode.Append(RDEditorUtils.OpenArray("bookmarks", false));
            bool anyBookmarks = false;
            foreach (BookmarkData bookmarkData in bookmarks)
            {
                RDEditorUtils.IndentationLevel = 2;
                encode.Append(RDEditorUtils.Indentation + "{ ");
                RDEditorUtils.IndentationLevel = 0;
                // The three fields are joined in the order bar, beat, color, which matches the
                // keys the dictionary constructor reads back.
                string bookmarkText = RDEditorUtils.EncodeInt("bar", bookmarkData.barAndBeat.bar, false) + RDEditorUtils.EncodeFloat("beat", bookmarkData.barAndBeat.beat, false) + RDEditorUtils.EncodeInt("color", bookmarkData.colorIndex, false);
                if (!string.IsNullOrEmpty(bookmarkText))
                {
                    encode.Append(bookmarkText);
                }
                RDEditorUtils.IndentationLevel = 2;
                encode.Append("},");
                encode.Append(Environment.NewLine);
                anyBookmarks = true;
            }
            if (anyBookmarks)
            {
                encode.Length -= Environment.NewLine.Length + 1;
                encode.Append(Environment.NewLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(false));
            encode.Append(RDEditorUtils.OpenArray("colorPalette", false));
            RDEditorUtils.IndentationLevel = 2;
            // All 21 slots are always written. Only the last slot has no comma, so no trimming is
            // needed here.
            for (int i = 0; i < 21; i++)
            {
                string comma = (i != 20) ? "," : "";
                encode.Append(RDEditorUtils.Indentation + "\"" + colorPalette[i] + "\"" + comma + newLine);
            }
            RDEditorUtils.IndentationLevel = 1;
            encode.Append(RDEditorUtils.CloseArray(true));
            RDEditorUtils.IndentationLevel = 0;
            encode.Append(RDEditorUtils.CloseDictionary(true));
            double totalSeconds = (DateTime.UtcNow - utcNow).TotalSeconds;
            return encode.ToString();
        }

        /// <summary>
        /// Every PlaySong event in list order overwrites the result, so the offset returned belongs
        /// to the last PlaySong event; if there is none, the result is 0.
        /// </summary>
        public float GetFirstSongOffset()
        {
            float result = 0f;
            foreach (LevelEvent_Base levelEvent_Base in levelEvents)
            {
                LevelEvent_PlaySong levelEvent_PlaySong = levelEvent_Base as LevelEvent_PlaySong;
                if (levelEvent_PlaySong != null)
                {
                    result = levelEvent_PlaySong.song.offset;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the file name of the first PlaySong event in list order, or null when there is
        /// none.
        /// </summary>
        public string GetFirstSongFileName()
        {
            string result;
            foreach (LevelEvent_Base levelEvent_Base in this.levelEvents)
            {
                LevelEvent_PlaySong levelEvent_PlaySong = levelEvent_Base as LevelEvent_PlaySong;
                if (levelEvent_PlaySong != null)
                {
                    result = levelEvent_PlaySong.song.filename;
                    return result;
                }
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Tries each source in turn: a PlaySong whose file name equals songName, then the first
        /// PlaySong of any name, then the first SetBeatsPerMinute event, and finally 100. A null
        /// event list gives -1. For example, if the only tempo event is a SetBeatsPerMinute at 140,
        /// any songName gives 140.
        /// </summary>
        public float GetSongBPM(string songName)
        {
            if (this.levelEvents == null)
            {
                return -1f;
            }
            foreach (LevelEvent_Base levelEvent_Base in this.levelEvents)
            {
                LevelEvent_PlaySong levelEvent_PlaySong = levelEvent_Base as LevelEvent_PlaySong;
                if (levelEvent_PlaySong != null && levelEvent_PlaySong.song.filename == songName)
                {
                    return levelEvent_PlaySong.beatsPerMinute;
                }
            }
            foreach (LevelEvent_Base levelEvent_Base2 in this.levelEvents)
            {
                LevelEvent_PlaySong levelEvent_PlaySong2 = levelEvent_Base2 as LevelEvent_PlaySong;
                if (levelEvent_PlaySong2 != null)
                {
                    return levelEvent_PlaySong2.beatsPerMinute;
                }
            }
            foreach (LevelEvent_Base levelEvent_Base3 in this.levelEvents)
            {
                LevelEvent_SetBeatsPerMinute levelEvent_SetBeatsPerMinute = levelEvent_Base3 as LevelEvent_SetBeatsPerMinute;
                if (levelEvent_SetBeatsPerMinute != null)
                {
                    return levelEvent_SetBeatsPerMinute.beatsPerMinute;
                }
            }
            return 100f;
        }
    }
}
