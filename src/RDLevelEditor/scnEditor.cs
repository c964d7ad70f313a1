/*
 * Runs the level editor's tab switching, the creation and placement of event controls, and the
 * open, new, save and save-as flows for level files. Tab buttons call ShowTabSection, which either
 * swaps the shown TabSection or, when the current tab is clicked again, collapses or expands the
 * tab panel strip. Event controls are built from a Resources prefab chosen by name, registered in
 * eventControls and their container, and parented under a per-room container on the Rows and
 * Sprites tabs. Unsaved changes are found by comparing EncodeData output with lastSavedData, whose
 * setter also refreshes the unsaved indicator. Opening a file and starting a new one first pass
 * through CheckIfNeedsToSaveFile, which runs the follow-up action only when nothing changed or
 * after the user saves or discards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RDLevelEditor;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SFB;
using static SFB.StandaloneFileBrowser;
using static System.Linq.Enumerable;

namespace RDLevelEditor {
	public partial class scnEditor : RDEditorBase
	{
		/// <summary>
		/// When debug is set, draws a label in a 400 by 600 area at the top-left of the screen. The
		/// label shows scnGame.levelToLoadSource, which is the value s holds when GUI.Label is
		/// reached.
		/// </summary>
		void OnGUI()
		{
			if (!debug)
				return;
			
			Rect debugRect = new Rect(0, 0, 400, 600);
			int r = 0;
			string s = "";
			string l = "\n";
			foreach (var row in eventControls_rows)
			{
				s += "eventControls_rows[" + r + "].Count = " + row.Count + l;
				foreach (var control in row)
				{
					s += "> " + control.levelEvent.row + " | " + control.levelEvent + l;
				}
				r ++;
			}
			s = "";
			r = 0;
			foreach (var row in rowsData)
			{
				string pointerStr = selectedRowIndex == r ? "> " : "";
				s += pointerStr + r + " room: " + row.room + " | " + row.character + " rowOrderInItsRoom: " + RowOrderInItsRoom(row) + l;
				r ++;
			}
			
			s = scnGame.levelToLoadSource.ToString();

			GUI.Label(debugRect, s);
		}


		public void ShowTabSection_Song()
		{
			ShowTabSection(Tab.Song, true, true);
		}

		
		public void ShowTabSection_Rows()
		{
			ShowTabSection(Tab.Rows, true, true);
		}

		
		public void ShowTabSection_Actions()
		{
			ShowTabSection(Tab.Actions, true, true);
		}

		
		public void ShowTabSection_Rooms()
		{
			ShowTabSection(Tab.Rooms, true, true);
		}


		public void ShowTabSection_Sprites()
		{
			ShowTabSection(Tab.Sprites, true, true);
		}

		
		public void ShowTabSection_Windows()
		{
			ShowTabSection(Tab.Windows, true, true);
		}

		/// <summary>
		/// playSound also marks a click on a tab button. Only with playSound true does a click on
		/// the current tab toggle the panel strip. Calls from code that pass false always do a
		/// plain tab switch.
		/// </summary>
		public void ShowTabSection(Tab tab, bool animateTab = true, bool playSound = false)
		{
			// So if the button is on Song, for example,
			// Clicking the song button again will hide the panel.
			bool isPanelToggle = false;
			if (currentTab == tab && playSound)
			{
				tabPanelsHidden = !tabPanelsHidden;
				RectTransform timelineScreen = timeline.rectTransform;
				Vector2 offsetMin = timelineScreen.offsetMin;
				// Collapsed, the timeline's left offset is 24 and the strip is 4 wide. Expanded,
				// they are 92 and 72. Either way the timeline starts 20 units past the strip's
				// width.
				offsetMin.x = tabPanelsHidden ? 24 : 92;
				timelineScreen.offsetMin = offsetMin;
				RDUtils.SizeDeltaX(tabPanels, tabPanelsHidden ? 4 : 72);
				tabPanelsCanvasGroup.alpha = tabPanelsHidden ? 0 : 1;
				tabPanelsCanvasGroup.interactable = !tabPanelsHidden;
				tabPanelsCanvasGroup.blocksRaycasts = !tabPanelsHidden;
				isPanelToggle = true;
			}
			else
			{
				ClearHoveredEventControl();
				using (new SaveStateScope(true, false, false))
				{
					// tabSections is indexed by the Tab enum's integer value, so its order must
					// match the enum.
					TabSection hideTab = tabSections[(int)currentTab];
					TabSection showTab = tabSections[(int)tab];

					hideTab.Hide(animateTab);
					showTab.Show(animateTab);
					
					tabPanelsBackground.color = showTab.color;

					currentTab = tab;

					timeline.UpdateMaxUsedY();
				}
			}

			if (playSound)
			{
				string sfxName = "";
				float pitch = 1f;
				if (isPanelToggle)
				{
					sfxName = "sndEditorTogglePanelExpand";
					// Collapsing plays the sound 3 semitones lower and expanding plays it 2
					// semitones higher. A tab switch instead picks a sound named after the enum,
					// such as sndEditorTabClickRows for Tab.Rows.
					pitch = tabPanelsHidden ? RDUtils.PitchSemitonesToPercent(-3) : RDUtils.PitchSemitonesToPercent(2);
				}
				else
				{
					sfxName = "sndEditorTabClick" + tab;
				}

				LevelEditorPlaySound(sfxName, "LevelEditorTabClicks", 1f, pitch, 0f);
			}

			// Runs after both toggles and switches, so leaving the Windows tab can hide its button
			// again.
			TryHideWindowTab();
		}

		public void TryHideWindowTab()
		{
			// The Windows tab button stays visible if the Windows tab is current, if any window
			// event control exists, if the persisted setting enables it, or while running inside
			// the Unity editor.
			windowTabButton.SetActive(currentTab == Tab.Windows || eventControls_windows.Count > 0 || Persistence.GetWindowTabEnabled() || Application.isEditor);
		}

		public void MoveToWindowTab(bool createWindowDance = false)
		{
			// Until the warning has been seen or the tab has been enabled, the first-time dialog
			// is shown instead. Its callback re-enters this method with the same createWindowDance
			// flag.
			if (!Persistence.GetSawWindowTab() && !Persistence.GetWindowTabEnabled())
			{
				ShowFirstTimeWindowWarning(createWindowDance);
				return;
			}

			windowTabButton.SetActive(true);
			ShowTabSection_Windows();
			// With nothing selected, or no window dance asked for, switching to the Windows tab
			// is all that happens and no control is deleted or created.
			if (!selectedControl || !createWindowDance) return;

			// The bar and beat are read before deletion so the new window dance event takes the
			// old event's position.
			BarAndBeat barAndBeat = selectedControl.levelEvent.barAndBeat;

			DeleteEventControl(selectedControl,false,false);
			if (!createWindowDance) return;

			LevelEventControl_Base newEventControl = CreateEventControl(new LevelEvent_NewWindowDance(), Tab.Windows);
			newEventControl.levelEvent.barAndBeat = barAndBeat;
			newEventControl.UpdateUI();
			SelectEventControl (newEventControl, false);
		}

		public void ShowFirstTimeWindowWarning(bool createWindowDance = false)
		{
			// The callback hides the dialog and records the warning as seen before calling
			// MoveToWindowTab again. That call then passes its first-time check.
			editor.dialog.Show(RDString.Get("editor.WindowTabWarning"), new string[] { RDString.Get("editor.ok"), RDString.Get("editor.dialog.cancel") }, (x) =>
			{
				editor.dialog.Hide();
				Persistence.SetSawWindowTab(true);
				MoveToWindowTab(createWindowDance);
			});
		}

		// Creates an event control.
		public LevelEventControl_Base CreateEventControl (LevelEvent_Base levelEvent, Tab tab, bool skipSaveState = false)
		{
			// The prefab name comes from the event's own custom control name, or else from the
			// tab's default. It is loaded from Resources as "LevelEventControl_" followed by that
			// id.
			string id = levelEvent.CustomControlName() ?? tabSections [(int)tab].DefaultControlName ();
			using (new SaveStateScope(true, skipSaveState, true))
			{
				LevelEventControl_Base control = (Instantiate (Resources.Load ("LevelEventControl_" + id), Vector3.zero, Quaternion.identity) as GameObject).GetComponent <LevelEventControl_Base> ();
				// levelEvent is assigned before AddNewEventControl because that method reads the
				// event's row, type and target to pick a parent.
				control.levelEvent = levelEvent;
				levelEvent.tab = tab;
				AddNewEventControl (control, tab);
				control.ShowAsDeselected ();

				return control;
			}
		}
		
		// This adds the event control to the timeline on the correct tab.
		public void AddNewEventControl (LevelEventControl_Base eventControl, Tab tab)
		{
			TabSection tabSection = tabSections [(int)tab];

			// It needs to know this so when it is deleted it can remove itself from the list.
			eventControl.tabSection = tabSection;
			eventControl.container.Add (eventControl);
			eventControl.UpdateUI ();
			eventControls.Add (eventControl);

			Transform parentTransform;
			// On the Rows tab the event's row index selects a rowsData entry. That entry's room
			// then indexes the tab's per-room containers.
			if (tab == Tab.Rows) {
				int room = rowsData [eventControl.levelEvent.row].room;
				parentTransform = tabSection.container[room].transform;
			}
			else if (tab == Tab.Sprites) {
				LevelEvent_Base levelEvent = eventControl.levelEvent;
				// MakeSprite events use their row as an index into spritesData. Every other sprite
				// event finds its room through the first sprite whose spriteId equals its target.
				if( (int)(levelEvent.type) == (int)(LevelEventType.MakeSprite) ) {
					int room = spritesData[levelEvent.row].room;
					parentTransform = tabSection.container[room].transform;
				}
				else {
					int room = -1;
					foreach (var spriteData in spritesData)
					{
						if(spriteData.spriteId == levelEvent.target) {
							room = spriteData.room;
							break;
						}
					}
					// With no matching sprite, the method logs and returns before SetParent. The
					// control stays in eventControls and its container list, but gets no parent.
					if(room == -1) {
						Debug.LogError("Room was not found for Decoration level event.");
						return;
					}
					parentTransform = tabSection.container[room].transform;
				}
			}
			else {
				// Tabs other than Rows and Sprites put every control under one shared container.
				parentTransform = tabSection.containerTransform;
			}

			eventControl.GetComponent<RectTransform> ().SetParent (parentTransform, false);
		}

		public void SetLevelEventControlType (LevelEventType levelEventType, bool copyRow = false)
		{
			// Create a new event control.
		
			if(filterMode)
			{
				if(RDEditorUtils.ControlIsPressed())
				{
					actionEventPanel.events.ForEach(levelEvent =>
					{
						levelEvent.selected = false;
					});
				}
				var clickedEventButton = editor.inspectorPanelManager.eventListPanels[(int)currentTab].GetComponent<SelectLevelEventPanel>().events.Find(levelEvent => levelEvent.type == levelEventType);
				clickedEventButton.selected = ! clickedEventButton.selected;

				return;
			}

			// Outside filter mode, selectedControl is required. It is replaced by a new event of
			// the chosen type, created by reflection from the type name
			// "RDLevelEditor.LevelEvent_" plus the enum name, which carries over the old event's
			// base properties.
			LevelEvent_Base oldLevelEvent = selectedControl.levelEvent;
			LevelEvent_Base newLevelEvent = (LevelEvent_Base)System.Activator.CreateInstance (System.Type.GetType ("RDLevelEditor.LevelEvent_" + levelEventType.ToString ()));
			newLevelEvent.CopyBasePropertiesFrom (oldLevelEvent, true, copyRow);
			newLevelEvent.OnCreate ();

			Tab selectedTab = selectedControl.tab;
			// Get rid of the old event control.

			if(selectedTab == Tab.Sprites) {
				// On the Sprites tab, a non-MakeSprite event gets its target from the sprite at
				// index y of the current page's sprite list.
				if((int)(newLevelEvent.type) != (int)LevelEventType.MakeSprite) {
					LevelEvent_MakeSprite sprite = editor.currentPageSpritesData[newLevelEvent.y];
					newLevelEvent.target = sprite.spriteId;
				}
			}

			// The old control is deleted before the new one is created on the same tab. The new
			// one is then selected without going through the old one.
			DeleteEventControl (selectedControl, false, false);
			LevelEventControl_Base newEventControl = CreateEventControl (newLevelEvent, selectedTab);
			newEventControl.UpdateUI ();
			UpdateTimelineAccordingToLevelEventType (levelEventType);
			SelectEventControl (newEventControl, false);
		}

		public void StartPlaying(float speed=1f)
		{
			game.barToScrubTo = startBar;
			// Scrubbing is turned on only when playback starts past bar 1. A start bar of 0 or 1
			// plays from the beginning with no scrub.
			conductor.isScrubbing = startBar > 1;
			StartCoroutine(game.StartTheGame(speed, RDString.Get("status.starting")));
			scrubbing = false;
		}
		
		public void UpdateUI_PlayPauseButton()
		{
			if (game != null)
			{
				// The button shows the pause sprite while playing and the play sprite otherwise.
				// The status text stays visible until the level has finished loading.
				playPauseButton.GetComponent<Button>().targetGraphic.GetComponent<Image>().sprite = isPlaying ? pauseSprite : playSprite;
				gameStatus.gameObject.SetActive(!game.levelFinishedLoading);
			}
		}

		public static string GetLastUsedFilePath()
		{
			// Returns an empty string when no path has been stored under this key yet.
			return PlayerPrefs.GetString("LastFilePathKey", "");
		}

		/// <summary>
		/// Returns the folder of the last used file only if that folder still exists, and an empty
		/// string otherwise. The result is passed to the file panels as their starting folder.
		/// </summary>
		public static string GetLastUsedFolder()
		{
			string lastUsedFilePath = GetLastUsedFilePath();
			if(!string.IsNullOrEmpty(lastUsedFilePath))
			{
				string lastUsedFolder = Path.GetDirectoryName(lastUsedFilePath);
				if (Directory.Exists(lastUsedFolder))
				{
					return lastUsedFolder;
				}
			}
			return string.Empty;
		}

		public static void SaveLastUsedFile(string path)
		{
			PlayerPrefs.SetString("LastFilePathKey", path);
		}

		/// <summary>
		/// Deletes all data and goes to a default state.
		/// </summary>
		public void NewFile()
		{
			PauseIfUnpaused();
			HideMenuDropdown();

			// After the unsaved-changes check, ShowSavePanel is called with saveEmptyFile true. It
			// asks for a path, clears the editor, loads the default level and writes it there.
			CheckIfNeedsToSaveFile(() => {
				ShowSavePanel(RDString.Get("editor.dialog.newFile"), true);
			});
		}
		
		/// <summary>
		/// Shows a dialog to open .rdlevel files.
		/// </summary>
		public void OpenFile()
		{
			PauseIfUnpaused();

			CheckIfNeedsToSaveFile(() => {
				StartCoroutine(OpenFileCoroutine());
			});
		}

		public IEnumerator OpenFileCoroutine()
		{
			HideMenuDropdown();
			string lastFolder = GetLastUsedFolder();
			List<string> extensionFilters = new List<string>() { RDString.Get("editor.dialog.levelFileFormat"), "rdlevel", "rdzip", "zip" };
			// JSON level files can be picked only when RDBase.isDev is set.
			if (RDBase.isDev) extensionFilters.Add("json"); // No need to support json in the UI for non-devs
			ExtensionFilter[] extensions = new ExtensionFilter[] {
				 new ExtensionFilter(RDString.Get("editor.dialog.levelFileFormat"), extensionFilters.ToArray() ),
			};
			string[] files = OpenFilePanel(RDString.Get("editor.dialog.openFile"), lastFolder, extensions, false);
			yield return null;
			// Cancelling the panel yields an empty array or an empty first entry, and then nothing
			// is opened.
			if (files.Length == 0 || string.IsNullOrEmpty(files[0]))
			{
				yield break;
			}

			// The extension is lower-cased without its dot, so "MyLevel.RDZIP" gives "rdzip". That
			// sends it to the package loader.
			string extension = Path.GetExtension(files[0]).Replace(".", string.Empty).ToLowerInvariant();
			if (extension == "rdzip" || extension == "zip")
			{
				// Package paths lose any "file:" prefix and are URL-unescaped, so "%20" becomes a
				// space. OpenFileWithPath does the same for plain level files.
				string unescapedPath = Uri.UnescapeDataString(files[0].Replace("file:", ""));
				StartCoroutine(OpenLevelPackage(unescapedPath));
			}
			else
			{
				OpenFileWithPath(files[0]);
			}
		}
		
		/// <summary>
		/// Pauses only when a game instance exists and is running, so calling it twice does not
		/// unpause.
		/// </summary>
		public static void PauseIfUnpaused()
		{
			if(gameInstance != null)
			{
				if(!gameInstance.paused)
				{
					gameInstance.TogglePauseGame();
				}
			}
		}

		string lastSavedData
		{
			get { return _lastSavedData; }
			// Each assignment refreshes the unsaved indicator, so every save or load that sets
			// this value also updates the hamburger asterisk.
			set
			{
				_lastSavedData = value;
				UpdateUnsavedIndicator(false);
			}
		}

		public void CheckIfNeedsToSaveFile(Action succeed)
		{
			string currentState = EncodeData ();
			// The current encoding is compared with the last saved text. Before anything has been
			// saved or loaded, lastSavedData is null, Equals returns false, and the dialog is
			// shown.
			if (currentState.Equals(lastSavedData))
			{
				succeed();
			}
			else
			{
				string mssg = RDString.Get("editor.dialog.unsavedChanges");
				string opCancel = RDString.Get("editor.dialog.cancel");
				string opDiscard = RDString.Get("editor.dialog.discard");
				string opSave = RDString.Get("editor.save");
				dialog.Show(mssg, new string[] { opSave, opDiscard, opCancel }, (option) =>
				{
					dialog.Hide(() =>
					{
						// Option 0 is Save, 1 is Discard and 2 is Cancel. Cancel runs nothing, so
						// the pending open or new-file action is dropped.
						if (option == 0)
						{
							// A custom level that was never saved goes through the
							// overwrite-or-clone popup, which receives succeed to run after an
							// overwrite or a clone.
							if (didNotSaveCustomLevelOnce)
							{
								CustomLevelSavingPopup(succeed);
							}
							else
							{
								SaveFile();
								succeed();
							}
						}
						else if (option == 1) // Discard
						{
							succeed();
						}
					});
				});
			}
		}

		// Loads the data from the file at the filePath.
		void OpenFileWithPath (string filePath)
		{
			// changingFile stays true until the scene has been reloaded. The flags set here are
			// read by the preview and state-cache logic while the file loads.
			skipPreviewReloadUpdate = true;
			changingState = 0;
			changingFile = true;

			openedFilePath = Uri.UnescapeDataString(filePath.Replace("file:", ""));
			// Two GetDirectoryName calls give the parent of the level's own folder. For
			// ".../Levels/MyLevel/level.rdlevel" this is ".../Levels". If that equals the custom
			// levels folder, the first save asks whether to overwrite or clone.
			string folderOfOpenedLevel = Path.GetDirectoryName(Path.GetDirectoryName(editor.openedFilePath));
			didNotSaveCustomLevelOnce = LevelValidation.CustomLevelsPath == folderOfOpenedLevel;

			try
			{
				string levelFolder = Path.GetDirectoryName(editor.openedFilePath);
				string encodedLevelData = RDFile.ReadAllText(openedFilePath, RDEditorConstants.DefaultLevelEncoding);
				// This holds the file's raw text, but ShowUIAsNewFile later replaces it with
				// freshly encoded data. Later checks therefore compare against the editor's own
				// encoding.
				lastSavedData = encodedLevelData;
				DecodeData(encodedLevelData);
				LevelValidation.ForceSettingsValidation(levelFolder, ref levelSettings);
			}
			catch(Exception e)
			{
				Debug.LogError("Error opening file " + filePath + ":\n" + e.Message + "\n" + e.StackTrace);
				// On failure the path is cleared, so the SaveLastUsedFile call that follows stores
				// an empty path.
				openedFilePath = string.Empty;
				didNotSaveCustomLevelOnce = false;
				dialog.Show(RDString.Get("editor.openFailed"), new string[] { RDString.Get("editor.PublishLevel.dialogOK") }, (option) =>
				{
					editor.dialog.Hide();
				});
			}

			// These steps run even when loading failed, so the scene still reloads.
			SaveLastUsedFile(openedFilePath);
			ReloadGameScene(false, true);  // Do open level
			timeSinceLastBackup = Time.realtimeSinceStartup;
			changingFile = false;
			CheckIfEditorIsOlderVersion();
			ShowUIAsNewFile();
		}

		static string DefaultLevelPath
		{
			get
			{
				// Points to template.rdlevel in a subfolder of the user's Documents folder.
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Rhythm Doctor", "template.rdlevel");
			}
		}

		/// <summary>
		/// Uses the user's template when it exists. Otherwise it builds one row plus a song, a
		/// classic beat on row 0 and a theme, all at bar 1, beat 1.
		/// </summary>
		void LoadDefaultLevel()
		{
			skipPreviewReloadUpdate = true;
			changingState = 0;
			changingFile = true;
			if (File.Exists(DefaultLevelPath))
			{
				try
				{
					string levelFolder = Path.GetDirectoryName(DefaultLevelPath);
					string encodedLevelData = RDFile.ReadAllText(DefaultLevelPath, RDEditorConstants.DefaultLevelEncoding);
					DecodeData(encodedLevelData);
					LevelValidation.ForceSettingsValidation(levelFolder, ref levelSettings);
				}
				catch(Exception e)
				{
					Debug.LogError("Error opening default template file " + DefaultLevelPath + ":\n" + e.Message + "\n" + e.StackTrace);
					dialog.Show(RDString.Get("editor.openFailed"), new string[] { RDString.Get("editor.PublishLevel.dialogOK") }, (_) =>
					{
						editor.dialog.Hide();
					});
				}
				CheckIfEditorIsOlderVersion();
			}
			else
			{
				// The row is added before the events because placing the AddClassicBeat control
				// reads rowsData[0].
				AddNewRow(new LevelEvent_MakeRow());

				LevelEvent_Base[] events = new LevelEvent_Base[]
				{
					new LevelEvent_PlaySong() { bar = 1, beat = 1 },
					new LevelEvent_AddClassicBeat() { bar = 1, beat = 1, row = 0 },
					new LevelEvent_SetTheme() { bar = 1, beat = 1, preset = RDTheme.OrientalTechno },
				};

				foreach (LevelEvent_Base levelEvent in events)
				{
					levelEvent.OnCreate ();
					// Each event goes to its own defaultTab after OnCreate has set it up.
					var control = CreateEventControl(levelEvent, levelEvent.defaultTab);
					control.UpdateUI();
				}
			}

			ReloadGameScene(false, true);  // Do default level

			ShowUIAsNewFile();
			changingFile = false;
		}

		/// <summary>
		/// Resets the view for a freshly loaded level: Song tab without a sound, start bar 0,
		/// timeline scrolled to the start and following the playhead. The current encoding becomes
		/// the saved baseline.
		/// </summary>
		void ShowUIAsNewFile() {
			ClearStateCache();

			ShowTabSection(Tab.Song, animateTab: true, playSound: false);

			startBar = 0;
			tabSections [0].ShowNothingSelectedPanel ();
			timeline.whereToGo = 0;
			RDUtils.LocalMoveX(timeline.scrollviewContent, 0f);
			timeline.followPlayhead = true;

			lastSavedData = EncodeData();

			if (actionEventPanel != null) // Might not yet exist on file drop validation
			{
				actionEventPanel.lastSelectedEventsNumber = -1;
				// Every action event type is reselected so that no filter from the previous file
				// stays active.
				actionEventPanel.events.ForEach(levelEvent =>
				{
					levelEvent.selected = true;
				});
				actionEventPanel.ShowAllEvents();
			}
		}
		
		/// <summary>
		/// Opens the last used file, or reveals it in the file explorer when control is held.
		/// </summary>
		public void OpenMostRecentFile(bool forceOpenInEditor=false)
		{
			// Does nothing when no path is stored or the file is gone. With either Control key
			// held and no force flag, it reveals the file in the file explorer instead of opening
			// it.
			string mostRecentFile = GetLastUsedFilePath();
			if (!String.IsNullOrEmpty (mostRecentFile) && RDFile.Exists (mostRecentFile)) {
				if ((Input.GetKey (KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && !forceOpenInEditor) {
					RDUtils.RevealInExplorer (mostRecentFile);
				}
				else {
					CheckIfNeedsToSaveFile (() => {
						OpenFileWithPath (mostRecentFile);
					});
				}
			}
		}

		public void BackupSave()
		{
			// Writes backup.rdlevel beside the opened level, replacing any earlier backup. It
			// leaves lastSavedData alone, so the unsaved indicator is unaffected. Nothing happens
			// for a level that has no path yet.
			if (!String.IsNullOrEmpty(openedFilePath))
			{
				var encodedLevelData = EncodeData();
				string filePath = Path.Combine(Path.GetDirectoryName(openedFilePath), "backup.rdlevel");
				RDFile.WriteAllText(filePath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
			}
		}
		
		public void SaveFile_Public()
		{
			SaveFile();
		}

		// Called when the save file button is clicked
		public bool SaveFile()
		{
			HideMenuDropdown();

			if(didNotSaveCustomLevelOnce) {
				CustomLevelSavingPopup();
				return false;
			}
			else 
			{
				if (String.IsNullOrEmpty(openedFilePath))
				{
					ShowSavePanel(RDString.Get("editor.dialog.saveFile"), false);
					return true;
				}
				else
				{
					// PlaySaveSfx reads hamburgerAsterisk before the lastSavedData setter calls
					// UpdateUnsavedIndicator.
					PlaySaveSfx();
					var encodedLevelData = EncodeData();
					lastSavedData = encodedLevelData;
					RDFile.WriteAllText(openedFilePath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
					theresChangesToSave = false;
				}
			}
			return false;
			
		}

		/// <summary>
		/// With no data given, the editor's own state is encoded and marked as saved. With data
		/// given, that data is written as is and lastSavedData is left alone.
		/// </summary>
		public void ForceSave(string rdlevelPath, RDLevelData rdLevelData = null)
		{
			RDBaseDllDummy.printes("ForceSave " + rdlevelPath);
			string encodedLevelData = string.Empty;
			if(rdLevelData == null)
			{
				encodedLevelData = EncodeData();
				lastSavedData = encodedLevelData;
			}
			else
			{
				encodedLevelData = rdLevelData.Encode();
			}
			RDFile.WriteAllText(rdlevelPath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
		}

		void CustomLevelSavingPopup(Action succeed = null)
		{
			dialog.Show(RDString.Get("editor.dialog.saveCustomLevel"), new string[] { RDString.Get("editor.dialog.customLevelOverwrite"), RDString.Get("editor.dialog.customLevelClone"), RDString.Get("editor.dialog.cancel") },
			(option) =>
			{
				dialog.Hide(() =>
				{
					// Option 0 overwrites, 1 clones through SaveFileAs in cloning mode, and 2
					// cancels. Any choice but Cancel clears didNotSaveCustomLevelOnce, even if the
					// clone's file panel is then cancelled.
					if (option != 2) // Other option than Cancel
					{
						didNotSaveCustomLevelOnce = false;
						if (option == 0) // Overwrite
						{
							string encodedLevelData = EncodeData();
							lastSavedData = encodedLevelData;
							RDFile.WriteAllText(openedFilePath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
							theresChangesToSave = false;

							if(succeed != null)
							{
								succeed();
							}
						}
						else // Clone with Add info
						{
							SaveFileAs(succeed, cloning: true);
						}
					}
				});
			});
		}

		public void SaveFileAs_Public()
		{
			SaveFileAs();
		}

		void PlaySaveSfx()
		{
			// Pitch is 1 while the asterisk is shown and 2.2 when it is hidden.
			float pitch = hamburgerAsterisk.activeSelf ? 1f : 2.2f;
			LevelEditorPlaySound("sndEditorSave", "LevelEditorParent", 1f, pitch, 0f);
		}

		// SaveFileAs is called when the save file as button is clicked.
		public void SaveFileAs(Action succeed = null, bool cloning = false)
		{
			PauseIfUnpaused();
			HideMenuDropdown();

			// Get the path where the rdlevel should be stored
			string filePath = SaveFilePanel(RDString.Get("editor.dialog.saveFileAs"), GetLastUsedFolder(), "level", "rdlevel");
			if (String.IsNullOrEmpty(filePath))
			{
				return;
			}
			// We may need to copy files from an old folder into the new. Warn the user about this!
			// But only show the pop up if there are actually other files to copy

			string currentDirectoryPath = Path.GetDirectoryName(editor.openedFilePath);
			string newDirectoryPath = Path.GetDirectoryName(filePath);
			printe("Saving from " + newDirectoryPath + "  to  " + currentDirectoryPath);
			List<string> songSprites = new List<string> ();
			// The first entry is taken to be the .rdlevel itself. More than one entry means there
			// are other files to carry along.
			string[] allLevelFiles = RDPublishPopup.GetFilesForLevel(editor.openedFilePath, ref songSprites);
			// Reached only when the target folder differs and there are other files. In that
			// dialog, option 0 copies them, 1 writes only the .rdlevel and 2 cancels.
			if (newDirectoryPath != currentDirectoryPath && allLevelFiles.Length > 1)
			{
				if(cloning)	
				{
					CopyRequiredFilesToNewDirectory(filePath, currentDirectoryPath, newDirectoryPath, succeed);
					return;
				}

				dialog.Show(RDString.Get("editor.dialog.saveAsDifferentDirectory"), new string[] { RDString.Get("editor.dialog.saveAsDiffDirectoryYes"), RDString.Get("editor.dialog.saveAsDiffDirectoryNo"), RDString.Get("editor.dialog.cancel") },
				(option) =>
				{
					dialog.Hide(() =>
					{
						if (option == 1)
						{
							var encodedLevelData = EncodeData();
							lastSavedData = encodedLevelData;
							RDFile.WriteAllText(filePath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
							openedFilePath = filePath;
							SaveLastUsedFile(openedFilePath);
		
							if(succeed != null)
							{
								succeed();
							}
						}
						else if (option == 0)
						{
							CopyRequiredFilesToNewDirectory(filePath, currentDirectoryPath, newDirectoryPath, succeed);
						}
					});
				});
				return;
			}
			// For the same folder, or a level with no other files, the level is written directly
			// and the game scene is reloaded.
			var data = EncodeData();
			lastSavedData = data;
			RDFile.WriteAllText(filePath, data, RDEditorConstants.DefaultLevelEncoding);
			openedFilePath = filePath;
			ReloadGameScene(true, false);
			SaveLastUsedFile(openedFilePath);
			theresChangesToSave = false;
		}

		private void CopyRequiredFilesToNewDirectory(string mainRDLevelPath, string currentDirectoryPath, string newDirectoryPath, Action succeed)
		{
			// A trailing separator is added so the relative file names can be appended directly,
			// as in folder plus separator plus "song.ogg".
			currentDirectoryPath = currentDirectoryPath + Path.DirectorySeparatorChar;
			newDirectoryPath = newDirectoryPath + Path.DirectorySeparatorChar;
			// Copy all but the first file, which is assumed to be the .rdlevel
			List<string> songSprites = new List<string> ();
			string[] allLevelFiles = RDPublishPopup.GetFilesForLevel(openedFilePath, ref songSprites);
			// Starts at index 1 to skip the .rdlevel. Files that already exist at the destination
			// are kept, not overwritten.
			for (int f = 1; f < allLevelFiles.Length; f++) {
				string sourcePath = currentDirectoryPath + allLevelFiles [f];
				string dest = newDirectoryPath + allLevelFiles [f];
				if (!File.Exists (dest))
				{
					File.Copy (sourcePath, dest);
				}
			}
			RDBaseDllDummy.printem (mainRDLevelPath);
			var encodedLevelData = EncodeData();
			RDFile.WriteAllText(mainRDLevelPath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
			openedFilePath = mainRDLevelPath;
			SaveLastUsedFile(openedFilePath);

			if(succeed != null)
			{
				succeed();
			}
		}

		/// <summary>
		/// Returns false when the panel is cancelled. With saveEmptyFile set, the editor is cleared
		/// and the default level loaded before writing, so the new file holds the template or
		/// starter level.
		/// </summary>
		public bool ShowSavePanel (string title, bool saveEmptyFile)
		{
			PauseIfUnpaused();

			string filePath = SFB.StandaloneFileBrowser.SaveFilePanel(title, GetLastUsedFolder(), "level", "rdlevel");
			if (string.IsNullOrEmpty(filePath))
			{
				printe("Didn't save because user canceled when choosing panel");
				return false;
			}

			if (saveEmptyFile)
			{
				changingState = 0;
				skipPreviewReloadUpdate = true;
				changingFile = true;
				DeleteAllData();
				LoadDefaultLevel();
				changingFile = false;
			}
			
			PlaySaveSfx();

			var encodedLevelData = EncodeData();
			lastSavedData = encodedLevelData;
			RDFile.WriteAllText(filePath, encodedLevelData, RDEditorConstants.DefaultLevelEncoding);
			openedFilePath = filePath;
			ReloadGameScene(true, false);
			timeSinceLastBackup = Time.realtimeSinceStartup;
			SaveLastUsedFile(openedFilePath);
			return true;
		}

		int GetFinishLevelEventNumber ()
		{
			int num = 0;
			foreach (LevelEventControl_Base eventControl in eventControls) {
				if (eventControl.levelEvent is LevelEvent_FinishLevel)
					num ++;
			}
			return num;
		}
		
		/// <summary>
		/// Encodes all the data and returns it as an RDJSON string.
		/// </summary>
		string EncodeData()
		{
			// Events are gathered from every control and ordered by sortOrder. OrderBy is stable,
			// so ties keep the order of eventControls. Bookmarks are stored as the bar and beat
			// under their timeline x position.
			List<LevelEvent_Base> allLevelEvents = new List<LevelEvent_Base>();
			foreach (LevelEventControl_Base eventControl in eventControls)
			{
				allLevelEvents.Add(eventControl.levelEvent);
			}

			allLevelEvents = allLevelEvents.OrderBy(o =>
			{
				return o.sortOrder;
			}).ToList();

			List<BookmarkData> bookmarks = new List<BookmarkData>();
			foreach (tlBookmark tlBookmark in timeline.bookmarks)
			{
				bookmarks.Add(new BookmarkData(timeline.GetBarAndBeatWithPosX(tlBookmark.rt.anchoredPosition.x), tlBookmark.currentColorIndex));
			}
			RDLevelData rdLevelData = new RDLevelData(levelSettings, rowsData, allLevelEvents, conditionals, spritesData, bookmarks, colorPalette);
			return rdLevelData.Encode();
		}
		

		/// <summary>
		/// Deletes all event controls, the row data, the actions data, and the default character and tempo data.
		/// </summary>
		void DeleteAllData() {
			// All control lists and row and sprite data are emptied, and every child of every tab
			// container is destroyed. Level settings, conditionals and bookmarks are then reset,
			// and the game scene is unloaded.
			selectedControls.Clear();
			// Delete all event controls and empty the list of them.
			// Also empty the lists of event controls on each page.
			eventControls_sounds.Clear();
			eventControls_rows.Clear();
			rowsData.Clear();
			eventControls_actions.Clear();
			eventControls_rooms.Clear();
			eventControls_windows.Clear();
			eventControls_sprites.Clear();
			spritesData.Clear();
			eventControls.Clear();
			foreach (TabSection tabSection in tabSections) {
				foreach (GameObject container in tabSection.container) {
					foreach (Transform tr in container.transform) {
						Destroy (tr.gameObject);
					}
				}
			}

			levelSettings = new RDLevelSettings(65);
			conditionals = new List<Conditional>();

			UpdateUI_AllTabSections ();
			UpdateUI_PlayPauseButton ();
			
			timeline.ClearBookmarks ();
			timeline.UpdateUI (true);
			
			UnloadGameScene(false);  // When deleting all data
			
			scrVfxControl.FlushCustomLevelData();
			
			// Get rid of any cached custom characters that aren't being used anymore
			UpdateCustomCharactersCache ();
			ClearStateCache();
		}


		/// <summary>
		/// Removes cached custom character data that no row uses anymore.
		/// </summary>
		void UpdateCustomCharactersCache ()
		{
			// Collects the names used by custom-character rows, then removes every other cached
			// entry. Removal is done in a second pass because changing the dictionary while
			// enumerating it would throw. After DeleteAllData, rowsData is empty, so every entry
			// is removed.
			HashSet<string> usedNames = new HashSet<string> ();
			foreach (var row in rowsData) {
				if (row.character == Character.Custom) {
					usedNames.Add (row.customCharacterName);
				}
			}
			HashSet<string> customCharactersToRemove = new HashSet<string> ();
			foreach (var charData in customCharacterData) {
				if (!usedNames.Contains (charData.Key)) {
					customCharactersToRemove.Add (charData.Key);
				}
			}
			foreach (var charName in customCharactersToRemove) {
				customCharacterData.Remove (charName);
			}
		}
	}
}
