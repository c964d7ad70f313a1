/*
 * Runs the core of the level editor. A single scnEditor instance reads keyboard shortcuts each
 * frame, edits level events through their controls, and keeps an undo stack of encoded level
 * strings. SaveState pushes the current encoding onto that stack and sets previewNeedsReload;
 * LateUpdate then rebuilds the embedded game scene from EncodeData once changingState is back to
 * 0. Undo goes through DecodeData, which rebuilds every editor list from an encoded level,
 * registering rows and sprites before events. rowsData and eventControls_rows, and spritesData and
 * eventControls_sprites, are index-aligned pairs of lists that every row or sprite change must
 * keep in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SFB;

namespace RDLevelEditor {
	public partial class scnEditor
	{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy only while it still points at this editor, so a
		/// newer editor that registered in the meantime is not wiped.
		/// </summary>
		public static scnEditor instance;
		/// <summary>
		/// The embedded game scene. ReloadGameScene replaces it and UnloadGameScene sets it to
		/// null, so isPlaying is false whenever no scene is loaded.
		/// </summary>
		public static scnGame gameInstance;

		public bool debug;
		public EditorDialog dialog;
		public InspectorPanelManager inspectorPanelManager;
		public InspectorPanelManager ipm => inspectorPanelManager;
		public RDPublishPopup publishPopup;
		public SelectLevelEventPanel actionEventPanel;
		public Conditionals conditionalsPanel;
		public ConditionalsPreview conditionalsPreview;
		public SoundSettingsPopup soundSettingsPopup;
		public Text inspectorTitle;
		public GameObject popupBackground;
		public Timeline timeline;
		public TabSection[] tabSections;
		/// <summary>
		/// Casts the Rows entry of tabSections, so that slot must hold a TabSection_Rows or the
		/// getter throws InvalidCastException.
		/// </summary>
		public TabSection_Rows tabSection_rows => (TabSection_Rows)tabSections[(int)Tab.Rows];
		public RectTransform tabPanels;
		public CanvasGroup tabPanelsCanvasGroup;
		public Image tabPanelsBackground;
		public GameObject windowTabButton;
		public GameObject hamburgerAsterisk;
		public GameObject playPauseButton;
		public Sprite playSprite;
		public Sprite pauseSprite;
		public GameObject gameStatus;

		public Tab currentTab;
		public bool tabPanelsHidden;
		public bool filterMode;
		public bool scrubbing;
		public bool xmasSeason;
		public int startBar;
		public int selectedRowIndex;
		public int lastUsedRow;
		public string lastUsedSprite;
		public int denominator = 4;
		public TabSection currentTabSection => tabSections[(int)currentTab];
		public Vector2 mousePosition => Input.mousePosition;

		/// <summary>
		/// Starts at format version 65, the same value as RDLevelData.currentVersion; DecodeData
		/// replaces it with the loaded level's settings.
		/// </summary>
		public RDLevelSettings levelSettings = new RDLevelSettings(65);
		public List<LevelEvent_MakeRow> rowsData = new List<LevelEvent_MakeRow>();
		public List<LevelEvent_MakeSprite> spritesData = new List<LevelEvent_MakeSprite>();
		public List<Conditional> conditionals = new List<Conditional>();
		public string[] colorPalette = RDEditorConstants.defaultColorPalette;
		public Dictionary<string, CustomAnimationData> customCharacterData = new Dictionary<string, CustomAnimationData>();

		public List<LevelEventControl_Base> eventControls = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_sounds = new List<LevelEventControl_Base>();
		/// <summary>
		/// One control list per row, at the same index as that row in rowsData; AddNewRow and
		/// MoveRowVertically keep the two lists in step.
		/// </summary>
		public List<List<LevelEventControl_Base>> eventControls_rows = new List<List<LevelEventControl_Base>>();
		public List<LevelEventControl_Base> eventControls_actions = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_rooms = new List<LevelEventControl_Base>();
		public List<LevelEventControl_Base> eventControls_windows = new List<LevelEventControl_Base>();
		/// <summary>
		/// One control list per sprite, index-aligned with spritesData as DecodeData builds them.
		/// </summary>
		public List<List<LevelEventControl_Base>> eventControls_sprites = new List<List<LevelEventControl_Base>>();
		/// <summary>
		/// The primary selection, the control shown in the inspector; the selection methods here
		/// keep it null or a member of selectedControls.
		/// </summary>
		[NonSerialized]
		public LevelEventControl_Base selectedControl;
		public List<LevelEventControl_Base> selectedControls = new List<LevelEventControl_Base>();

		public string openedFilePath;
		private string _lastSavedData;
		public bool theresChangesToSave;
		public bool didNotSaveCustomLevelOnce;
		public bool changingFile;
		/// <summary>
		/// Nesting counter raised while Undo rebuilds the level; LateUpdate reloads the preview
		/// only when it is 0.
		/// </summary>
		public int changingState;
		public bool skipPreviewReloadUpdate;
		public bool previewNeedsReload;
		/// <summary>
		/// Holds the real time, in seconds, of the last backup rather than an elapsed time; while a
		/// file is open, Update backs up once more than backupInterval seconds have passed since
		/// then.
		/// </summary>
		public float timeSinceLastBackup;

		public scnGame game => gameInstance;
		public bool isPlaying => game != null && game.playing;
		public GameObject menuDropdown;
		/// <summary>
		/// Encoded level strings, oldest first; the last entry is the state Undo restores.
		/// </summary>
		public List<string> undoStates = new List<string>();
		public float backupInterval = 60f;
		LevelEventControl_Base hoveredControl;

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			LoadDefaultLevel();
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		void Update()
		{
			// Backups run before the dialog check, so they continue while a dialog is open.
			// Example: with the last backup at 100 s and an interval of 60, the next comes on the
			// first frame after 160 s.
			if (!string.IsNullOrEmpty(openedFilePath) && Time.realtimeSinceStartup - timeSinceLastBackup > backupInterval)
			{
				BackupSave();
				timeSinceLastBackup = Time.realtimeSinceStartup;
			}
			// An open dialog blocks every shortcut below.
			if (dialog.gameObject.activeSelf)
			{
				return;
			}
			bool control = RDEditorUtils.ControlIsPressed();
			bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			if (control)
			{
				// The Shift variants are tested first because GetKeyDown for O or S is also true
				// while Shift is held.
				if (Input.GetKeyDown(KeyCode.O) && shift)
					OpenMostRecentFile(true);
				else if (Input.GetKeyDown(KeyCode.O))
					OpenFile();
				else if (Input.GetKeyDown(KeyCode.S) && shift)
					SaveFileAs();
				else if (Input.GetKeyDown(KeyCode.S))
					SaveFile();
				else if (Input.GetKeyDown(KeyCode.N))
					NewFile();
				else if (Input.GetKeyDown(KeyCode.Z))
					Undo();
				// Holding Control ends the frame's input handling even when no listed key was
				// pressed, so Space, Delete and event shortcuts never fire with Control down.
				return;
			}
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			// Keys typed into a focused input field are left to that field.
			if (selected != null && selected.GetComponent<InputField>() != null && selected.GetComponent<InputField>().isFocused)
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Space))
			{
				if (isPlaying)
					StopPlaying();
				else
					StartPlaying();
				return;
			}
			// While the game plays, only the Control shortcuts and Space are handled.
			if (isPlaying)
			{
				return;
			}
			if (selectedControl != null && (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace)))
			{
				DeleteEventControl(selectedControl);
				return;
			}
			if (selectedControl != null)
			{
				// Right wins over Left, and Down over Up, when both go down in the same frame.
				// Right alone gives MoveSelectedControl(1, 0): one beat later, same lane.
				int dx = Input.GetKeyDown(KeyCode.RightArrow) ? 1 : Input.GetKeyDown(KeyCode.LeftArrow) ? -1 : 0;
				int dy = Input.GetKeyDown(KeyCode.DownArrow) ? 1 : Input.GetKeyDown(KeyCode.UpArrow) ? -1 : 0;
				if (dx != 0 || dy != 0)
				{
					MoveSelectedControl(dx, dy);
					return;
				}
			}
			// keys and levelEventTabs[currentTab] are parallel lists, so the i-th key creates the
			// i-th event type of the tab. Shift must match exactly, so K and Shift+K can map to
			// different events. Entries with KeyCode.None are skipped, and the first match wins.
			List<RDEditorKeycode> keys = RDEditorConstants.eventKeyCodes[currentTab];
			for (int i = 0; i < keys.Count; i++)
			{
				if (keys[i].key != KeyCode.None && keys[i].shift == shift && Input.GetKeyDown(keys[i].key))
				{
					CreateOrChangeEventWithShortcut(RDEditorConstants.levelEventTabs[currentTab][i]);
					return;
				}
			}
		}

		/// <summary>
		/// After a change (once no change is going on and the game is not playing), the game scene inside the editor is rebuilt
		/// from the level as it stands; not the frame after an open or a new level, which rebuild it themselves.
		/// </summary>
		void LateUpdate()
		{
			if (skipPreviewReloadUpdate)
			{
				// Skipping clears both flags, so a reload requested on that same frame is dropped
				// as well.
				skipPreviewReloadUpdate = previewNeedsReload = false;
			}
			else if (previewNeedsReload && changingState == 0 && !isPlaying)
			{
				previewNeedsReload = false;
				ReloadGameScene(true, false);
			}
		}

		/// <summary>
		/// The shortcut of an event type turns the selected event into that type; with nothing selected it adds one at the start bar.
		/// </summary>
		void CreateOrChangeEventWithShortcut(LevelEventType type)
		{
			if (selectedControl != null)
			{
				using (new SaveStateScope())
				{
					SetLevelEventControlType(type, true);
				}
				return;
			}
			// Because && binds tighter than ||, this always returns on the Sprites tab, and on the
			// Rows tab when lastUsedRow is not a valid row index. Example: with no rows, 0 >= 0 is
			// true and nothing is created.
			if (currentTab == Tab.Rows && lastUsedRow >= rowsData.Count || currentTab == Tab.Sprites)
			{
				return;
			}
			// The class is looked up by name, RDLevelEditor.LevelEvent_ followed by the enum name;
			// if no such class exists, Type.GetType returns null and CreateInstance throws.
			var levelEvent = (LevelEvent_Base)Activator.CreateInstance(Type.GetType("RDLevelEditor.LevelEvent_" + type));
			levelEvent.OnCreate();
			// New events go at beat 1 of startBar; a startBar of 0 or less is raised to bar 1.
			levelEvent.barAndBeat = new BarAndBeat(Mathf.Max(startBar, 1), 1f);
			// The row is set on every tab, though only Rows-tab events are guarded by the index
			// check above.
			levelEvent.row = lastUsedRow;
			LevelEventControl_Base newControl = CreateEventControl(levelEvent, currentTab);
			newControl.UpdateUI();
			UpdateTimelineAccordingToLevelEventType(type);
			// Selecting the new control also shows it in the inspector and plays the select sound.
			SelectEventControl(newControl);
		}

		void MoveSelectedControl(int beats, int lanes)
		{
			using (new SaveStateScope())
			{
				LevelEvent_Base levelEvent = selectedControl.levelEvent;
				BarAndBeat moved = timeline.FixBarAndBeat(new BarAndBeat(levelEvent.bar, levelEvent.beat + beats));
				// The beat is shifted by the arrow step and passed through timeline.FixBarAndBeat;
				// if the result falls before bar 1 it is ignored and the event keeps its place.
				if (moved.bar >= 1)
				{
					levelEvent.barAndBeat = moved;
				}
				// Up and Down change the lane only for events off the Rows tab, and never below
				// lane 0: an event at y 0 moved Up stays at 0.
				if (selectedControl.tab != Tab.Rows)
				{
					levelEvent.y = Mathf.Max(0, levelEvent.y + lanes);
				}
				selectedControl.UpdateUI();
				UpdateTimelineAccordingToLevelEventType(levelEvent.type);
			}
		}

		/// <summary>
		/// Hides the base method with a version that has no default group, so callers here must
		/// name the mixer group.
		/// </summary>
		public new void LevelEditorPlaySound(string name, string group, float volume = 1f, float pitch = 1f, float pan = 0f)
		{
			base.LevelEditorPlaySound(name, group, volume, pitch, pan);
		}

		public void UpdateUnsavedIndicator(bool changes)
		{
			hamburgerAsterisk.SetActive(changes);
		}

		void DecodeData(string data)
		{
			// Starts from empty editor lists, so decoding never merges into the current level.
			DeleteAllData();
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = openedFilePath;
			// The JSON root is expected to be an object. RDLevelData reports failure through its
			// static decodingFailed flag, which this method turns into an exception.
			RDLevelData levelData = new RDLevelData(Json.Deserialize(data) as Dictionary<string, object>, false);
			if (RDLevelData.decodingFailed)
			{
				throw new Exception("Level could not be decoded: " + levelData.errorName);
			}
			levelSettings = levelData.settings;
			conditionals = levelData.conditionals;
			colorPalette = levelData.colorPalette;
			// Rows and sprites are registered before any event control is made, so every row or
			// sprite index already has its control list.
			foreach (LevelEvent_MakeRow row in levelData.rows)
			{
				AddNewRow(row);
			}
			foreach (LevelEvent_MakeSprite sprite in levelData.sprites)
			{
				sprite.tab = Tab.Sprites;
				spritesData.Add(sprite);
				eventControls_sprites.Add(new List<LevelEventControl_Base>());
			}
			foreach (LevelEvent_Base levelEvent in levelData.levelEvents)
			{
				// Comments keep the tab they were saved with; every other event goes to its type's
				// default tab.
				Tab eventTab = levelEvent is LevelEvent_Comment ? levelEvent.tab : levelEvent.defaultTab;
				CreateEventControl(levelEvent, eventTab, true).UpdateUI();
			}
			foreach (BookmarkData bookmark in levelData.bookmarks)
			{
				// Bookmarks are saved by bar and beat and placed on the timeline by x position.
				timeline.AddBookmark(timeline.GetPosXFromBarAndBeat(bookmark.barAndBeat)).SetColor(bookmark.colorIndex);
			}
			timeline.UpdateUI(true);
		}

		void CheckIfEditorIsOlderVersion()
		{
			// Only logs a warning; loading carries on. Example: a level at version 66 against 65
			// logs the warning.
			if (levelSettings.version > RDLevelData.currentVersion)
			{
				Debug.LogWarning("The level was made with a newer editor (version " + levelSettings.version + ")");
			}
		}

		public void ClearHoveredEventControl()
		{
			hoveredControl = null;
		}

		public void ClearStateCache()
		{
			// Drops the whole undo history; Undo then does nothing until SaveState runs again.
			undoStates.Clear();
		}

		public void AddNewRow(LevelEvent_MakeRow row)
		{
			// Every added row gets an empty control list at the same index, keeping the two lists
			// aligned.
			row.tab = Tab.Rows;
			rowsData.Add(row);
			eventControls_rows.Add(new List<LevelEventControl_Base>());
		}

		public int RowOrderInItsRoom(LevelEvent_MakeRow row)
		{
			// Position among rows of the same room, in rowsData order, or -1 if the row is not in
			// rowsData. Example: with rooms [0, 1, 0], the third row has order 1.
			return rowsData.Where(r => r.room == row.room).ToList().IndexOf(row);
		}

		public void DeleteEventControl(LevelEventControl_Base control, bool saveState = true, bool selectNext = true)
		{
			// DeleteEventControlsFromList calls this with saveState false from inside its own
			// scope, so the scope here gets true as its second argument.
			using (new SaveStateScope(false, !saveState))
			{
				control.container.Remove(control);
				eventControls.Remove(control);
				selectedControls.Remove(control);
				// If the primary selection is deleted, the first remaining selected control takes
				// its place, or null when none is left.
				if (selectedControl == control)
				{
					selectedControl = selectedControls.FirstOrDefault();
				}
				control.levelEvent.OnDelete();
				Destroy(control.gameObject);
				timeline.UpdateMaxUsedY();
			}
		}

		public List<LevelEvent_MakeSprite> currentPageSpritesData
		{
			// Returns the list itself, not a copy, so changes made through it change spritesData.
			get { return spritesData; }
		}

		/// <summary>
		/// Swaps the row with the next row of its room, with their event controls, and renumbers both; false when it is already last.
		/// </summary>
		public bool MoveRowVertically(LevelEvent_MakeRow row, VerticalDirection direction)
		{
			int index = rowsData.IndexOf(row);
			// The search starts after the row, so the partner is the next row in the same room.
			// Example: with rooms [0, 1, 0], moving row 0 swaps indices 0 and 2 and leaves row 1
			// alone.
			int other = rowsData.FindIndex(index + 1, r => r.room == row.room);
			if (other < 0)
			{
				return false;
			}
			(rowsData[index], rowsData[other]) = (rowsData[other], rowsData[index]);
			(eventControls_rows[index], eventControls_rows[other]) = (eventControls_rows[other], eventControls_rows[index]);
			// Both swapped rows, and every event on them, get their new index, so each row number
			// stays equal to its position in rowsData.
			foreach (int i in new[] { index, other })
			{
				rowsData[i].row = i;
				foreach (LevelEventControl_Base control in eventControls_rows[i])
				{
					control.levelEvent.row = i;
				}
			}
			return true;
		}

		public void AddEventControlToSelection(LevelEventControl_Base control)
		{
			// No duplicates are added; the first control added becomes the primary selection.
			if (!selectedControls.Contains(control))
			{
				selectedControls.Add(control);
			}
			if (selectedControl == null)
			{
				selectedControl = control;
			}
			control.selected = true;
			control.ShowAsSelected();
		}

		public void DeselectAllEventControls()
		{
			foreach (LevelEventControl_Base control in selectedControls)
			{
				// Destroyed Unity objects compare equal to null, so entries for deleted controls
				// are skipped.
				if (control != null)
				{
					control.selected = false;
					control.ShowAsDeselected();
				}
			}
			selectedControls.Clear();
			selectedControl = null;
			// Clearing the selection also hides every inspector panel and the conditionals
			// preview, leaving the blank panel.
			foreach (InspectorPanel panel in inspectorPanelManager.GetComponentsInChildren<InspectorPanel>())
			{
				panel.gameObject.SetActive(false);
			}
			conditionalsPreview.Hide();
			inspectorPanelManager.UpdateBlankPanel();
		}

		/// <summary>
		/// Remembers the level as it is before a change, for Undo; any change makes the level unsaved (in a selection scope,
		/// only once MarkChangesSinceState finds the level changed).
		/// </summary>
		public void SaveState(bool selection = false)
		{
			string state = EncodeData();
			// Identical consecutive states are stored once: saving twice with no change in between
			// leaves a single entry.
			if (undoStates.Count == 0 || undoStates[undoStates.Count - 1] != state)
			{
				undoStates.Add(state);
			}
			if (!selection)
			{
				previewNeedsReload = true;
				theresChangesToSave = true;
				UpdateUnsavedIndicator(true);
			}
		}

		/// <summary>
		/// At the end of a selection scope: the level is unsaved if it differs from the state saved when the scope opened.
		/// </summary>
		public void MarkChangesSinceState()
		{
			// Needs at least one saved state; on an empty stack the index is -1 and the list
			// throws.
			if (EncodeData() != undoStates[undoStates.Count - 1])
			{
				previewNeedsReload = true;
				theresChangesToSave = true;
				UpdateUnsavedIndicator(true);
			}
		}

		public void Undo()
		{
			if (undoStates.Count == 0)
			{
				return;
			}
			string state = undoStates[undoStates.Count - 1];
			// The history without its last entry is copied before decoding and put back
			// afterwards, so any states pushed during the rebuild are dropped too.
			List<string> earlier = undoStates.Take(undoStates.Count - 1).ToList();
			// The counter is raised around the rebuild so LateUpdate does not reload the preview
			// halfway through; the reload is done below instead.
			changingState++;
			DeleteAllData();
			DecodeData(state);
			changingState--;
			undoStates = earlier;
			// The unsaved marker follows whether the restored level matches the last saved data,
			// so undoing back to the saved level clears it.
			UpdateUnsavedIndicator(EncodeData() != lastSavedData);
			ReloadGameScene(true, true);
		}

		public void ScrubToBar(int bar, bool playSound)
		{
			// Bars below 1 are raised to 1: ScrubToBar(-3, false) sets startBar to 1.
			startBar = Mathf.Max(bar, 1);
			if (playSound)
			{
				LevelEditorPlaySound("sndEditorScrub", "LevelEditorActive");
			}
		}

		public void DeleteEventControlsFromList(List<LevelEventControl_Base> controls)
		{
			using (new SaveStateScope())
			{
				// The list passed in must not be one that DeleteEventControl removes from, such as
				// selectedControls or eventControls, because changing it during the foreach
				// throws.
				foreach (LevelEventControl_Base control in controls)
				{
					DeleteEventControl(control, false, false);
				}
			}
		}

		public void SelectEventControl(LevelEventControl_Base control, bool playSound = true)
		{
			// Selecting replaces the whole selection with this one control.
			DeselectAllEventControls();
			AddEventControlToSelection(control);
			control.ShowDataOnInspector();
			if (playSound)
			{
				LevelEditorPlaySound("sndEditorEventSelect", "LevelEditorActive");
			}
		}

		public void UpdateTimelineAccordingToLevelEventType(LevelEventType levelEventType)
		{
			// Only SetCrotchetsPerBar events trigger a full timeline.UpdateUI(false); every event
			// type updates the maximum used lane.
			if (levelEventType == LevelEventType.SetCrotchetsPerBar)
			{
				timeline.UpdateUI(false);
			}
			timeline.UpdateMaxUsedY();
		}

		public void UpdateUI_AllTabSections()
		{
			// Updates only the controls in eventControls, then the timeline's maximum used lane.
			foreach (LevelEventControl_Base control in eventControls)
			{
				control.UpdateUI();
			}
			timeline.UpdateMaxUsedY();
		}

		public void HideMenuDropdown()
		{
			menuDropdown.SetActive(false);
		}

		string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			// Thin wrappers over StandaloneFileBrowser dialogs that return whatever the browser
			// returns.
			return StandaloneFileBrowser.OpenFilePanel(title, directory, extensions, multiselect);
		}

		string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			return StandaloneFileBrowser.SaveFilePanel(title, directory, defaultName, extension);
		}

		IEnumerator OpenLevelPackage(string path)
		{
			// All the work happens before the first yield, so the package is unzipped and opened
			// as soon as the coroutine starts.
			OpenFileWithPath(LevelValidation.UnzipLevelPackage(path));
			yield break;
		}

		/// <summary>
		/// Makes a fresh game scene inside the editor from the level as it is now, ready to play.
		/// </summary>
		void ReloadGameScene(bool keepPosition, bool loadingLevel)
		{
			// The old game scene is destroyed first, so only one scnGame exists at a time.
			UnloadGameScene(keepPosition);
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = openedFilePath;
			GameObject scene = Instantiate(Resources.Load<GameObject>("scnGame"));
			// Renames the clone from scnGame(Clone) back to scnGame.
			scene.name = "scnGame";
			gameInstance = scene.GetComponent<scnGame>();
			// The level is built from EncodeData, so the game plays the editor's current level,
			// unsaved edits included.
			gameInstance.currentLevel = LevelBase.InstantiateLevelClass(EncodeData());
			UpdateUI_PlayPauseButton();
		}

		void UnloadGameScene(bool keepPosition)
		{
			if (gameInstance != null)
			{
				// Resets the time scale to 1 so the editor does not keep a speed the game left
				// behind.
				Time.timeScale = 1f;
				// The games played here share the editor scene's pause menu, so it goes down with the game.
				gameInstance.pauseMenu.Hide();
				// DestroyImmediate removes the game at once, before ReloadGameScene instantiates
				// the next one in the same frame.
				DestroyImmediate(gameInstance.gameObject);
			}
			gameInstance = null;
		}

		public void StopPlaying()
		{
			// Stopping builds a fresh game scene instead of pausing, so the next play starts from
			// a new scene.
			ReloadGameScene(true, false);
		}

		/// <summary>
		/// Leaving the editor: the game scene inside it is unloaded (time back to normal) before the action changes scene.
		/// </summary>
		public void DoSceneChange(Action action)
		{
			UnloadGameScene(false);
			action();
		}

		public void ShowOttoHeart()
		{
		}

		void printe(string message)
		{
			Debug.Log(message);
		}
	}
}
