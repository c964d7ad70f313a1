/*
 * Floating text shows multi-line lyrics in rooms, and its inspector panel copies fields between UI
 * widgets and the event while keeping follow-up advance-text events in step. Each floating text
 * has an id that ties it to advance-text events: creation picks the lowest free id, deletion
 * removes every advance-text event with that id, and the panel can create up to one advance-text
 * event per extra lyric line. At play time Prepare swaps in localized text, and then Run spawns
 * one lyric per room and may send the text to narration. Running again with the same id resets the
 * spawned lyrics instead of creating new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RDTools;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
public class InspectorPanel_FloatingText : InspectorPanel
{
    /// <summary>
    /// Text input bound to the event's text. Update reformats its display whenever the text
    /// changes.
    /// </summary>
    public InputField lyrics;

    public ColorPicker color;
    public ColorPicker outlineColor;

    public ToggleGroup horizontalAlignment;
    public ToggleGroup verticalAlignment;

    public Dropdown textFont;
    public PositionPicker textPosition;
    public InputField size;
    public InputField angle;

    /// <summary>
    /// In these toggle groups, the active toggle names the value: "on" or "off" for showChildren,
    /// and a FloatingTextMode name for mode.
    /// </summary>
    public ToggleGroup showChildren;
    public InputField fadeOutDuration;
    public ToggleGroup mode;

    /// <summary>
    /// Previews of the fill and outline colours, refreshed in UpdateUIInternal.
    /// </summary>
    public Image fillIcon;
    public Image outlineIcon;

    public Toggle narrate;
    public Dropdown narrationCategory;
    public GameObject narrationCategoryGO;
    public GameObject narrateToggleGO;

    const int InvalidPosition = -1;
    const char TimesSeparator = '\n';
    const string Ln = "\n";

    /// <summary>
    /// The last text Update saw, so that formatting runs only after an edit.
    /// </summary>
    private string oldText = "";

    private void Awake()
    {
        base.Awake();

        // Fields in the first call only save on edit. Font, colour and narration controls also
        // re-run UpdateUI, so the colour icons and the visibility of the narration category follow
        // the change.
        AddOnEditListeners(null, lyrics, textPosition, horizontalAlignment, verticalAlignment, size, angle, showChildren, fadeOutDuration, mode);
        AddOnEditListeners(() => UpdateUI(currentLevelEvent), textFont, color, outlineColor, narrate, narrationCategory);

        // When narration isn't available, the narration controls are hidden and the panel is made
        // shorter.
        narrationCategoryGO.SetActive(Narration.IsAvailable);
        narrateToggleGO.SetActive(Narration.IsAvailable);
        RDUtils.SizeDeltaY(GetComponent<RectTransform>(), Narration.IsAvailable ? 380f : 325f);

        // Save and load cast between the dropdown index and TextFont, which relies on these
        // options following the enum order.
        RDEditorUtils.AddOptionsWithEnumValues<TextFont>(textFont, true);
        RDEditorUtils.AddOptionsWithEnumArray(narrationCategory, RDEditorConstants.availableNarrationCategories);
    }

    void Update()
    {
        if(oldText != lyrics.text)
        {
            RDEditorUtils.UpdateUIText(lyrics.textComponent, lyrics.text);
            oldText = lyrics.text;
        }
    }

    // Updates the UI with the data from the level event
    public override void UpdateUIInternal(LevelEvent_Base levelEvent)
    {
        LevelEvent_FloatingText floatingTextEvent = (LevelEvent_FloatingText) levelEvent;

        lyrics.text = floatingTextEvent.text;
        RDEditorUtils.UpdateUIText(lyrics.textComponent, lyrics.textComponent.text);

        color.colorOrPalette = floatingTextEvent.color;
        outlineColor.colorOrPalette = floatingTextEvent.outlineColor;
        // Position is stored as percents, and 50, 50 maps to the centre in Run.
        textPosition.percent = new Float2(floatingTextEvent.textPosition);
        size.text = floatingTextEvent.size.ToString();
        angle.text = floatingTextEvent.angle.ToString();
        textFont.value = (int) floatingTextEvent.font;
        RDEditorUtils.SetValue(showChildren, floatingTextEvent.showChildren ? "on" : "off");
        fadeOutDuration.text = floatingTextEvent.fadeOutDuration.ToString();
        RDEditorUtils.SetValue(mode, floatingTextEvent.mode.ToString());
        narrate.isOn = floatingTextEvent.narrate;
        // Index of the stored category in availableNarrationCategories. SaveInternal reads the
        // category back through the same array.
        narrationCategory.value = System.Array.IndexOf(RDEditorConstants.availableNarrationCategories, floatingTextEvent.narrationCategory);
        UpdateShowNarrationCategory();

        // TextAnchor values run three per row, so the anchor splits into column (value % 3) and
        // row (value / 3). For example, MiddleCenter, value 4, gives column 1 and row 1.
        int x = Mathf.FloorToInt((int) floatingTextEvent.anchor % 3);
        RDEditorUtils.SetIndex(horizontalAlignment, x);

        int y = Mathf.FloorToInt((int) floatingTextEvent.anchor / 3);
        RDEditorUtils.SetIndex(verticalAlignment, y);

        fillIcon.color = floatingTextEvent.color.ToColor(true);
        outlineIcon.color = floatingTextEvent.outlineColor.ToColor(true);
    }

    // Saves the data from the UI to the level event
    protected override void SaveInternal(LevelEvent_Base levelEvent)
    {
        var floatingTextEvent = (LevelEvent_FloatingText) levelEvent;

        floatingTextEvent.text = lyrics.text;
        floatingTextEvent.font = (TextFont) textFont.value;
        floatingTextEvent.color = color.colorOrPalette;
        floatingTextEvent.outlineColor = outlineColor.colorOrPalette;
        floatingTextEvent.textPosition = textPosition.percent.ToVector2();
        // Size, angle and fade-out duration are parsed with Convert, which throws on text that
        // isn't a number.
        floatingTextEvent.size = System.Convert.ToInt32(size.text);
        floatingTextEvent.angle = System.Convert.ToSingle(angle.text);
        floatingTextEvent.showChildren = RDEditorUtils.GetValueFromActiveToggle(showChildren) == "on";
        floatingTextEvent.fadeOutDuration = System.Convert.ToSingle(fadeOutDuration.text);
        floatingTextEvent.mode = RDEditorUtils.GetEnumValueFromActiveToggle<FloatingTextMode>(mode, FloatingTextMode.FadeOut);
        floatingTextEvent.narrate = narrate.isOn;
        // The category is written only while narrate is on. Turning narrate off leaves the last
        // saved category in place.
        if (narrate.isOn)
        {
            floatingTextEvent.narrationCategory = RDEditorConstants.availableNarrationCategories[narrationCategory.value];
        }

        var x = RDEditorUtils.GetIndexFromActiveToggle(horizontalAlignment);
        var y = RDEditorUtils.GetIndexFromActiveToggle(verticalAlignment);
        // The inverse of the split in UpdateUIInternal: row 2, column 0 gives 6, which is
        // LowerLeft.
        var anchor = (TextAnchor) (y * 3 + x);
        floatingTextEvent.anchor = anchor;

        // After every save, each control on the actions tab that is an advance-text event with
        // this id is refreshed so it reflects the new values.
        UpdateShowChildren(floatingTextEvent);
    }

    public void UpdateShowChildren(LevelEvent_FloatingText floatingText)
    {
        foreach (var thisEvent in editor.eventControls_actions)
        {
            if (thisEvent.levelEvent is LevelEvent_AdvanceText && ((LevelEvent_AdvanceText) thisEvent.levelEvent).id == floatingText.id)
            {
                thisEvent.UpdateUI();
            }
        }
    }

    public void UpdateShowNarrationCategory()
    {
        // The category picker shows only when narrate is checked and narration is available.
        narrationCategoryGO.SetActive(narrate.isOn && Narration.IsAvailable);
    }

    public void UpdateEvents()
    {
        // Creates enough advance-text events for each lyric line after the first, all inside one
        // SaveStateScope. Existing advance-text events with the same id count toward that number,
        // and extra ones are never removed. For example, four lines and one existing event give 3
        // - 1 = 2 new events, placed one and two beats after this event.
        using (new SaveStateScope(selection: true, paste: false, repeat: false))
        {
            int countOfAdvanceTexts = 0;
            LevelEvent_FloatingText floatingText = currentLevelEvent as LevelEvent_FloatingText;
            int linesOfThisEvent = floatingText.splitLyrics.Length - 1;

            // First event is already created so
            floatingText.showChildren = true;
            UpdateUI(floatingText);
            UpdateShowChildren(floatingText);
            foreach (var thisEvent in editor.eventControls_actions)
            {
                if (thisEvent.levelEvent is LevelEvent_AdvanceText && ((LevelEvent_AdvanceText) thisEvent.levelEvent).id == floatingText.id)
                {
                    countOfAdvanceTexts++;
                }
            }
            int toAdd = linesOfThisEvent - countOfAdvanceTexts;
            if (toAdd > 0)
            {
                for (int i = 0; i < toAdd; i++)
                {
                    LevelEvent_AdvanceText advText = new LevelEvent_AdvanceText();
                    advText.y = currentLevelEvent.y;
                    advText.id = ((LevelEvent_FloatingText) currentLevelEvent).id;
                    var barAndBeat = currentLevelEvent.barAndBeat;
                    barAndBeat.beat += i + 1;
                    // The raised beat goes through timeline.FixBarAndBeat before the control is
                    // created on the actions tab.
                    advText.barAndBeat = timeline.FixBarAndBeat(barAndBeat);
                    editor.CreateEventControl(advText, Tab.Actions);
                }
            }
        }
    }

    /// <summary>
    /// To replace all in level occurences, when you have to add a language.
    /// </summary>
    private void DEBUG_FormatAllFloatingTextsToKeyboard(bool andReplace = false)
    {
        // Get the name of the level's folder
        string levelName = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(editor.openedFilePath));
        // get all FloatingTexts in level
        System.Collections.Generic.List<LevelEvent_FloatingText> allTexts = editor.eventControls.Select(x => x.levelEvent).OfType<LevelEvent_FloatingText>().ToList();
        // Sorting by bar1000timesbeat numbers the lyrics in timeline order. Only active events
        // take a number, so the keys run lyrics1, lyrics2 and so on without gaps.
        allTexts.Sort((left, right) => left.bar1000timesbeat.CompareTo(right.bar1000timesbeat)); // sort them in place
        System.IO.StringWriter textToWrite = new System.IO.StringWriter();
        // A null resource is allowed in a using statement, so the save-state scope is opened only
        // when texts are replaced.
        using (andReplace ? new SaveStateScope(selection: true, paste: false, repeat: false) : null)
        {
            int indexOfLyric = 1;
            foreach (var text in allTexts)
            {
                if (text.active)
                {
                    string originalTextKey = string.Format("level.{0}.lyrics{1}", levelName, indexOfLyric);
                    // Each line holds the key, a tab and the quoted text. With andReplace, the
                    // event text becomes [[key]], which GetLocalizedText resolves at play time.
                    textToWrite.WriteLine(originalTextKey + "\t\"" + text.text + "\"");
                    if (andReplace)
                    {
                        text.text = "[[" + originalTextKey + "]]";
                    }

                    indexOfLyric++;
                }
            }
        }

        // The result goes to the system clipboard.
        GUIUtility.systemCopyBuffer = textToWrite.ToString();
        textToWrite.Dispose();
        Show(currentEventControl); // refresh UI to display new text 
        editor.LevelEditorPlaySound("sndEditorEventCreateMultiple");
    }
    /// <summary>
    /// Counts the character at indices 0 through endIndex inclusive. For example, '\n' in "a\nb\nc"
    /// with endIndex 2 counts one (index 1), and a negative endIndex gives 0.
    /// </summary>
    public int CountOcurrencesInString(char character, string s, int endIndex)
    {
        int count = 0;
        int ind = 0;
        foreach (char c in s)
        {
            if (ind > endIndex)
            {
                return count;
            }

            if (c == character)
            {
                count++;
            }

            ind++;
        }

        return count;
    }

}

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.ManyRoomsAndOnTop, true, true, true, false, -10, false)]
public class LevelEvent_FloatingText : LevelEvent_Base, IDurationHaver
{
    // Properties are also serialized as JSON if they have this attribute.
    [JsonProperty("", "", null, "", false)]
    public int id { get; set; }

    [JsonProperty("", "", null, "", false)]
    public ColorOrPalette color { get; set; } = Color.white;

    [JsonProperty("", "", null, "", false)]
    public ColorOrPalette outlineColor { get; set; } = Color.black;

    [JsonProperty("", "", null, "", false)]
    public string text { get; set; }

    [JsonProperty("", "", null, "", false)]
    public string times { get; set; }

    [JsonProperty("", "", null, "", false)]
    public Vector2 textPosition { get; set; } = new Vector2(50, 50);

    [JsonProperty("", "", null, "", false)]
    public TextFont font { get; set; }

    [JsonProperty("", "", null, "", false), IntInfo(0, Int32.MaxValue)]
    public int size { get; set; } = 8;

    [JsonProperty("", "", null, "", false)]
    public float angle { get; set; } = 0;

    [JsonProperty("", "", null, "", false)]
    public bool showChildren { get; set; } = true;

    /// <summary>
    /// Saved under the JSON name fadeOutRate, and also exposed as duration for IDurationHaver.
    /// </summary>
    [JsonProperty("fadeOutRate"), FloatInfo(0, Mathf.Infinity)]
    public float fadeOutDuration { get; set; } = 3;

    [JsonProperty("", "", null, "", false)]
    public FloatingTextMode mode { get; set; } = FloatingTextMode.FadeOut;

    [JsonProperty("", "", null, "", false)]
    public TextAnchor anchor { get; set; } = TextAnchor.MiddleCenter;

    [JsonProperty("", "", null, "", false, true, "EnableNarrateIf"), Checkbox]
    public bool narrate { get; set; } = true;

    [JsonProperty("", "", null, "", false, true, "EnableNarrateIf")]
    public NarrationCategory narrationCategory { get; set; } = NarrationCategory.Subtitles;

    private const char LyricsSeparator = '/'; // Uses two separators: full width '/' (cjk), and half width '/' (for all other languages).
    private const char LyricsSeparatorCJK = '／';

    const char ln = '\n';

    private static List<int> allIds;
    /// <summary>
    /// Lyric ids spawned by the last Run, one per room, with the event's own id first. A later Run
    /// with the same id resets exactly these.
    /// </summary>
    public int[] currentIds;

    public float duration
    {
        get { return fadeOutDuration; }
        set { fadeOutDuration = value; }
    }

    public bool EnableNarrateIf()
    {
        return Narration.IsAvailable;
    }

    /// <summary>
    /// Splits the text into lyrics lines, with respect to showed lines on one event.
    /// </summary>
    public string[] splitLyrics
    {
        get
        {
            // UpdateEvents needs one advance-text event per element after the first, and narration
            // speaks the elements joined together.
            return LyricsGame.SplitLyricsLines(text, removeTags: true);
        }
    }

    public override void Init()
    {
        base.Init();
        // New events start with a localized example text.
        text = RDString.Get("editor.FloatingText.text.example");
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // Runs when the event is first created, so each new floating text gets an id that no other
        // floating text uses.
        GenerateNewID();
    }

    public void GenerateNewID()
    {
        // Tries 0, 1, 2 and so on, rescanning every control until no other floating text holds the
        // candidate, and ignores this event itself. For example, if ids 0, 1 and 3 are in use, the
        // result is 2.
        id = -1;
        bool hasHadDuplication = false;
        do
        {
            ++id;
            hasHadDuplication = false;
            foreach (var thisEvent in editor.eventControls)
            {

                if (thisEvent.levelEvent is LevelEvent_FloatingText && (thisEvent.levelEvent as LevelEvent_FloatingText).id == id && this != thisEvent.levelEvent)
                {
                    hasHadDuplication = true;
                }
            }
        } while (hasHadDuplication);
    }

    public override void OnDelete()
    {
        // Deleting a floating text also deletes every advance-text event with its id across all
        // controls, within one save-state scope.
        using (new SaveStateScope(selection: true, paste: false, repeat: false))
        {
            List<LevelEventControl_Base> controls = new List<LevelEventControl_Base>();
            foreach (var thisEvent in editor.eventControls)
            {

                if (thisEvent.levelEvent is LevelEvent_AdvanceText && (thisEvent.levelEvent as LevelEvent_AdvanceText).id == id)
                {
                    controls.Add(thisEvent);
                }
            }
            editor.DeleteEventControlsFromList(controls);
        }
    }

    #region Localized Floating Texts

    /// <summary>
    /// Looks in localization files for the appropriate tag and replaces the tag with the lyrics if found.
    /// </summary>
    /// <returns></returns>
    public string GetLocalizedText()
    {
        string startTag = "[[";
        string endTag = "]]";

        // Only the first "[[" and the first "]]" are considered, and a missing tag or a "]]"
        // before "[[" returns the text unchanged. For example, "Hi [[key.a]]!" looks up key.a; if
        // it is found, every "[[key.a]]" in the text is replaced, and otherwise the text stays as
        // written.
        int start = text.IndexOf(startTag, 0);
        int end = text.IndexOf(endTag, 0);

        if (start == -1 || end == -1 || start >= end) return text;

        // Adding 2 to end takes in the two closing bracket characters.
        string textBetween = text.Substring(start, (end + 2) - start);
        string localStr = textBetween.Replace(startTag, "").Replace(endTag, "");
        bool foundStr = false;
        string returnStr = RDString.GetWithCheck(localStr, out foundStr);

        if (foundStr)
        {
            return text.Replace(textBetween, returnStr);
        }
        else
        {
            return text;
        }
    }

    #endregion

    public override IEnumerator Prepare()
    {
        // Replaces localized texts!
        text = GetLocalizedText();

        // The localized text replaces text on the event itself, so Run and narration use it.
        prepared = true;
        yield return null;
    }

    public override void Decode(Dictionary<string, object> dict)
    {
        // Add a "narrate" property with a false value for levels up to 50.
        if (RDLevelData.current.settings.version <= 50) dict["narrate"] = false;

        // Change all references 'Main' to 'Fallback'
        if (dict.ContainsKey("narrationCategory") && (string) dict["narrationCategory"] == "Main")
        {
            dict["narrationCategory"] = "Fallback";
        }
        // Both rewrites edit the dictionary before base decoding reads it, so for version 50 or
        // lower narrate is false whatever the file stored.
        base.Decode(dict);
    }

    public override void Run()
    {
        RunOnBeat(delegate
        {

            if (vfx.allLyrics.ContainsKey(id))
            {
                // If the text floats with the same ID exists, resets it. 
                // This is needed because there can't be multiple Floating Texts with the same ID.
                foreach (var currentId in currentIds)
                {
                    // currentIds holds the lyrics spawned by the earlier Run, and each one is
                    // reset and advanced again.
                    LyricsGame lyricsText = vfx.allLyrics[currentId];
                    lyricsText.Reset();
                    lyricsText.AdvanceText(null);
                }
            }
            else
            {
                // Converts the fade-out duration from beats to seconds, counted from this event's
                // beat.
                float seconds = conductor.DurationBeatsToTime(beat - 1, fadeOutDuration);

                // The percent position becomes an offset from the screen centre, which is then
                // floored and shifted by 0.5. For example, x 50 gives -0.5 on any width, and x 75
                // on a width of 400 gives 100, then 99.5.
                Vector2 position = new Vector2(vfx.RDWidth * (textPosition.x / 100f - 0.5f), vfx.RDHeight * (textPosition.y / 100f - 0.5f));
                position.x = Mathf.Floor(position.x) - 0.5f;
                position.y = Mathf.Floor(position.y) - 0.5f;

                currentIds = new int[rooms.Length];

                for (int i = 0; i < rooms.Length; i++)
                {
                    int room = rooms[i];

                    // The first ID (for i = 0) will be the event ID that the Advance Text events will most likely use.
                    // This way, to avoid mass conversion of all I've done, I can just pretend I have 1 Floating Text per event.
                    int generatedId = i == 0 ? id : GenerateNewTempId();

                    // update the ids array to keep track of it
                    currentIds[i] = generatedId;

                    // True when the index is a real room (not -1) whose peekWindowMode is off.
                    bool isPeekMode = room != -1 && !game.rooms[room].peekWindowMode;

                    vfx.MakeLyrics(text, font, position, size, angle, color.ToColor(), room, generatedId, seconds, mode == FloatingTextMode.HideAbruptly,
                        outlineColor.ToColor(), anchor, isPeekMode, hasTag: !RDUtils.IsNullOrEmpty(tag)).AdvanceText();
                }
                // Narration happens once per run, not once per room.
                if (Narration.CheckCategoryEnabled(narrationCategory))
                {
                    // get the floating text screen to speak
                    // CONDITIONS:
                    //    The user's setting for that particular Text Category is enabled
                    //    Not scrubbing in the level editor
                    //    Narrate must be checked
                    //    OR Force Narrate Custom Levels is enabled (Floating Texts only)
                    if (!conductor.isScrubbing && (narrate || Persistence.GetForceNarrateCustomLevels() && scnGame.levelToLoadSource == LevelSource.ExternalPath))
                    {
                        // The floating text could have rich text colors in the middle of the string.
                        // This will stagger the dictionary string splitting algorithm
                        // unless the color tags are removed before the string is vocalized through
                        // the narrator.
                        string richTextRemover = RDUtils.RemoveRichTextColorTags(string.Join("", splitLyrics));

                        // If evaluating curly brackets throws, the message is logged and the text
                        // is spoken without evaluation.
                        try
                        {
                            // could be a value / variable
                            richTextRemover = game.currentLevel.EvaluateCurlyBracketsInString(richTextRemover);
                        }
                        catch (System.Exception ex)
                        {
                            // will likely not be a result of errors, but just in case
                            RDClassDll.printem("Using curly brackets but is not a variable: " + ex.Message);
                        }

                        Narration.Say(richTextRemover, narrationCategory);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Returns the lowest id not used by any floating text event or existing lyric. The list is
    /// static and is refilled from the current level on every call.
    /// </summary>
    private int GenerateNewTempId()
    {
        // Collects the id of each floating text in the level data plus each key in vfx.allLyrics,
        // then returns the smallest non-negative int that is missing. For example, event ids {0,
        // 1} and lyric keys {0, 1, 2} give 3.
        if (allIds == null)
        {
            allIds = new List<int>();
        }
        allIds.Clear();
        foreach (var evt in RDLevelData.current.levelEvents)
        {
            if (evt is LevelEvent_FloatingText) { allIds.Add((evt as LevelEvent_FloatingText).id); }
        }
        // if id already exists, check next number
        foreach (var thisId in vfx.allLyrics.Keys)
        {
            if (allIds.IndexOf(thisId) == -1)
            {
                allIds.Add(thisId);
            }
        }

        int newId = -1;
        for (int i = 0; i < int.MaxValue; i++)
        {
            if (allIds.IndexOf(i) == -1)
            {
                newId = i;
                break;
            }
        }

        return newId;
    }

    public override string GetTooltipText()
    {
        return text;
    }

    public override void CopyFromInternal(LevelEvent_Base levelEvent)
    {
        var floatingText = (LevelEvent_FloatingText) levelEvent;

        // Copies each property declared on this class except showChildren, which keeps its own
        // value, and currentIds is not copied either.
        text = floatingText.text;
        times = floatingText.times;
        color = floatingText.color;
        font = floatingText.font;
        textPosition = floatingText.textPosition;
        size = floatingText.size;
        angle = floatingText.angle;
        fadeOutDuration = floatingText.fadeOutDuration;
        mode = floatingText.mode;
        outlineColor = floatingText.outlineColor;
        anchor = floatingText.anchor;
        narrate = floatingText.narrate;
        narrationCategory = floatingText.narrationCategory;
        // the id is the ID of the original event that you're copying, so it should be copied.
        id = floatingText.id;
    }
}
}
