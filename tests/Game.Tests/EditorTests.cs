using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class EditorTests
	{
		static readonly string ExampleLevel = Example();

		static string Example([CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "examples", "level", "level.rdlevel"));

		static string dir;
		static scnEditor editor => scnEditor.instance;

		// A fresh UserData folder and a level folder holding the example level, its song and its sprite image.
		static string Boot()
		{
			dir = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.CreateDirectory(Path.Combine(dir, "level"));
			Directory.SetCurrentDirectory(dir);
			string level = Path.Combine(dir, "level", "level.rdlevel");
			File.Copy(ExampleLevel, level);
			File.WriteAllText(Path.Combine(dir, "level", "song.ogg"), "OggS");
			File.WriteAllText(Path.Combine(dir, "level", "lamp.png"), "png");
			File.WriteAllText(Path.Combine(dir, "level", "notes.txt"), "not used by the level");
			Environment.SetEnvironmentVariable("HOME", dir);
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnEditor");
			EngineWorld.RunFor(0.1f);
			return level;
		}

		static void Open(string path)
		{
			FileDialogAnswers.openPath = path;
			editor.OpenFile();
			EngineWorld.RunFor(0.1f);
		}

		static void ClickDialogOption(int option)
		{
			Assert.True(editor.dialog.gameObject.activeSelf);
			editor.dialog.buttonsContainer.GetChild(option).GetComponent<Button>().onClick.Invoke();
			EngineWorld.RunFor(0.1f);
		}

		static void ClickTimeline(float x, float y, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			var trigger = editor.timeline.scrollviewContent.GetComponentInChildren<TimelineEventTrigger>();
			trigger.OnPointerClick(new PointerEventData(EventSystem.current) { button = button, position = Input.mousePosition });
		}

		[Fact]
		public void OpenShowsRowsEventsAndBookmarksOnTheTimeline()
		{
			Open(Boot());
			Assert.Equal(2, editor.rowsData.Count);
			Assert.Equal(23, editor.eventControls.Count);
			LevelEventControl_Base oneshot = editor.eventControls_rows[1].Single(c => c.levelEvent is LevelEvent_AddOneshotBeat);
			// Bar 2 beat 3 with four crotchets a bar: column 6, 20 units a column; row 1 is the first row of room 1.
			Assert.Equal(new Vector2(120f, 0f), oneshot.GetComponent<RectTransform>().anchoredPosition);
			Assert.Equal(oneshot.transform.parent.gameObject, editor.tabSections[(int)Tab.Rows].container[1]);
			Assert.Equal(new[] { 80f, 430f }, editor.timeline.bookmarks.Select(b => b.rt.anchoredPosition.x));
			Assert.Equal(new[] { 1, 3 }, editor.timeline.bookmarks.Select(b => b.currentColorIndex));
			Assert.False(editor.hamburgerAsterisk.activeSelf);
		}

		[Fact]
		public void OpeningAFileThatIsNotALevelShowsOpenFailed()
		{
			Boot();
			string notLevel = Path.Combine(dir, "notes.rdlevel");
			File.WriteAllText(notLevel, "just some notes");
			Open(notLevel);
			Assert.Equal("editor.openFailed", editor.dialog.text.text);
			Assert.Empty(editor.eventControls);
			ClickDialogOption(0);
			Assert.False(editor.dialog.gameObject.activeSelf);
			// The file that failed is not taken as the open level, so saving asks for a path and leaves it as it was.
			editor.SaveFile();
			Assert.Equal("just some notes", File.ReadAllText(notLevel));
		}

		// Opening a level while one is open replaces it: saved, it is the same as after one opening.
		[Fact]
		public void OpeningAgainReplacesTheOpenLevel()
		{
			string level = Boot();
			Open(level);
			editor.SaveFile();
			string once = File.ReadAllText(level);
			Open(level);
			editor.SaveFile();
			Assert.Equal(once, File.ReadAllText(level));
			Assert.Equal(23, editor.eventControls.Count);
		}

		// An old level is read into the current format and saved as the current version, so its old song volume rule runs once.
		[Fact]
		public void AnOldLevelSavedTwiceKeepsItsSongVolume()
		{
			Boot();
			string level = Path.Combine(dir, "old.rdlevel");
			File.Copy(Path.Combine(Path.GetDirectoryName(ExampleLevel), "..", "play", "silence.wav"), Path.Combine(dir, "silence.wav"));
			File.WriteAllText(level, "{ \"settings\": { \"version\": 20 }, \"rows\": [], \"events\": [ { \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"filename\": \"silence.wav\", \"volume\": 84 } ] }");
			for (int i = 0; i < 2; i++)
			{
				Open(level);
				editor.SaveFile();
				Assert.Contains("\"version\": 65,", File.ReadAllText(level));
				Assert.Contains("\"volume\": 50}", File.ReadAllText(level));
			}
		}

		// A level package is unpacked into the temp levels folder and the level inside opens.
		[Fact]
		public void OpensTheLevelInAPackage()
		{
			string level = Boot();
			string package = Path.Combine(dir, "level.rdzip");
			ZipFile.CreateFromDirectory(Path.GetDirectoryName(level), package);
			Open(package);
			Assert.Equal(Path.Combine(LevelValidation.TempLevelsFolder, "level", "level.rdlevel"), editor.openedFilePath);
			Assert.Equal(23, editor.eventControls.Count);
		}

		[Fact]
		public void SaveSaveAsBackupAndUnsavedCheck()
		{
			string level = Boot();
			Open(level);
			editor.ShowTabSection_Actions();
			Assert.False(editor.hamburgerAsterisk.activeSelf);
			var flash = new LevelEvent_Flash { bar = 3, beat = 2 };
			editor.CreateEventControl(flash, Tab.Actions);
			Assert.True(editor.hamburgerAsterisk.activeSelf);
			editor.SaveFile();
			Assert.Contains("{ \"type\": \"Flash\", \"bar\": 3, \"beat\": 2,", File.ReadAllText(level));
			Assert.False(editor.hamburgerAsterisk.activeSelf);

			// Save as into another folder asks first; Yes copies the files the level uses.
			string newLevel = Path.Combine(dir, "copy", "level.rdlevel");
			Directory.CreateDirectory(Path.GetDirectoryName(newLevel));
			FileDialogAnswers.savePath = newLevel;
			editor.SaveFileAs();
			Assert.Equal("editor.dialog.saveAsDifferentDirectory", editor.dialog.text.text);
			ClickDialogOption(0);
			Assert.Equal(new[] { "lamp.png", "level.rdlevel", "song.ogg" }, Directory.GetFiles(Path.GetDirectoryName(newLevel)).Select(Path.GetFileName).OrderBy(f => f));
			Assert.Equal(File.ReadAllText(level), File.ReadAllText(newLevel));
			Assert.Equal(newLevel, editor.openedFilePath);

			// The backup goes beside the opened level once the interval has passed.
			editor.backupInterval = 0.5f;
			editor.DeleteEventControl(editor.eventControls.Single(c => c.levelEvent == flash));
			EngineWorld.RunFor(0.6f);
			Assert.DoesNotContain("\"Flash\"", File.ReadAllText(Path.Combine(dir, "copy", "backup.rdlevel")));

			// Opening another file with unsaved changes asks first; Cancel keeps the level as it is.
			Open(level);
			Assert.Equal("editor.dialog.unsavedChanges", editor.dialog.text.text);
			ClickDialogOption(2);
			Assert.Equal(newLevel, editor.openedFilePath);
			// Discard opens it.
			editor.OpenFile();
			EngineWorld.RunFor(0.1f);
			ClickDialogOption(1);
			Assert.Equal(level, editor.openedFilePath);
			Assert.Contains(editor.eventControls, c => c.levelEvent is LevelEvent_Flash);
		}

		[Fact]
		public void AddChangeMoveDeleteUndoAndBookmarks()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			int count = editor.eventControls.Count;
			// Column 6, lane 1 of the Actions tab: bar 2 beat 3.
			ClickTimeline(130f, -21f);
			LevelEventControl_Base added = editor.selectedControl;
			Assert.IsType<LevelEvent_Flash>(added.levelEvent);
			Assert.Equal((2, 3f, 1), (added.levelEvent.bar, added.levelEvent.beat, added.levelEvent.y));

			editor.SetLevelEventControlType(LevelEventType.SetTheme, true);
			LevelEventControl_Base theme = editor.selectedControl;
			Assert.IsType<LevelEvent_SetTheme>(theme.levelEvent);
			Assert.Equal((2, 3f, 1), (theme.levelEvent.bar, theme.levelEvent.beat, theme.levelEvent.y));
			Assert.Equal(count + 1, editor.eventControls.Count);

			// Moving past the bar's last beat goes on to the next bar.
			Input.Press(KeyCode.RightArrow);
			EngineWorld.Step();
			Input.Release(KeyCode.RightArrow);
			EngineWorld.Step();
			Input.Press(KeyCode.RightArrow);
			EngineWorld.Step();
			Assert.Equal((3, 1f), (theme.levelEvent.bar, theme.levelEvent.beat));
			Assert.Equal(new Vector2(160f, -14f), theme.GetComponent<RectTransform>().anchoredPosition);

			editor.DeleteEventControl(theme);
			Assert.Equal(count, editor.eventControls.Count);
			editor.Undo();
			LevelEventControl_Base restored = editor.eventControls.Single(c => c.levelEvent is LevelEvent_SetTheme && c.levelEvent.bar == 3);
			Assert.Equal(1f, restored.levelEvent.beat);
			editor.Undo();
			editor.Undo();
			Assert.Equal(2, editor.eventControls.Single(c => c.levelEvent is LevelEvent_SetTheme && c.levelEvent.y == 1).levelEvent.bar);

			// A right click on the bar numbers adds a bookmark at the nearer cell edge, a second one removes it.
			ClickTimeline(65f, 7f, PointerEventData.InputButton.Right);
			Assert.Contains(editor.timeline.bookmarks, b => b.rt.anchoredPosition.x == 60f);
			ClickTimeline(55f, 7f, PointerEventData.InputButton.Right);
			Assert.DoesNotContain(editor.timeline.bookmarks, b => b.rt.anchoredPosition.x == 60f);
			Assert.Equal(2, editor.timeline.bookmarks.Count);
		}

		// The type shortcut on a selected event and Ctrl+Z: the event is back as it was.
		[Fact]
		public void UndoingATypeChangeBringsTheEventBack()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			ClickTimeline(130f, -21f);
			Press(KeyCode.T);
			Assert.IsType<LevelEvent_SetTheme>(editor.selectedControl.levelEvent);
			Input.Press(KeyCode.LeftControl);
			Press(KeyCode.Z);
			LevelEvent_Base flash = editor.eventControls_actions.Select(c => c.levelEvent).Single(e => e.bar == 2 && e.beat == 3f);
			Assert.Equal((typeof(LevelEvent_Flash), 1), (flash.GetType(), flash.y));
		}

		// While an inspector field is typed in, the keys go to it alone: T, Backspace and Space leave the level stopped and the selected Comment as it is.
		[Fact]
		public void KeysTypedInAFieldGoToTheFieldAlone()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			var comment = new LevelEvent_Comment();
			editor.SelectEventControl(editor.CreateEventControl(comment, Tab.Actions));
			InputField text = ((PropertyControl_InputField)comment.inspectorPanel.properties.Single(p => p.name == "text").control).inputField;
			Gesture(KeyCode.Mouse0, text.gameObject, Vector3.zero);
			Input.inputString = "t";
			Press(KeyCode.T);
			Assert.Equal("t", text.text);
			Input.inputString = "\b";
			Press(KeyCode.Backspace);
			Assert.Equal("", text.text);
			Input.inputString = " ";
			Press(KeyCode.Space);
			Assert.Equal((" ", false), (text.text, editor.isPlaying));
			Assert.Same(comment, editor.selectedControl.levelEvent);
			Assert.Contains(editor.eventControls, c => c.levelEvent == comment);
		}

		// An event clicked onto a lane is drawn there, and the lane below it opens for the next one.
		[Fact]
		public void AClickAddedEventIsDrawnOnItsLaneAndOpensTheNext()
		{
			Open(Boot());
			editor.ShowTabSection_Windows();
			ClickTimeline(130f, -35f);
			LevelEventControl_Base added = editor.selectedControl;
			Assert.Equal((2, new Vector2(120f, -28f)), (added.levelEvent.y, added.GetComponent<RectTransform>().anchoredPosition));
			ClickTimeline(130f, -49f);
			Assert.Equal(new[] { 3 }, editor.selectedControl.levelEvent.rooms);
		}

		// Presses the button on the target (or what is under the pointer), moves the pointer a frame to a point and lets go.
		static void Gesture(KeyCode button, GameObject target, params Vector3[] points)
		{
			Input.mousePosition = points[0];
			Input.clickedObject = target;
			Input.Press(button);
			EngineWorld.Step();
			foreach (Vector3 point in points.Skip(1))
			{
				Input.mousePosition = point;
				EngineWorld.Step();
			}
			Input.Release(button);
			EngineWorld.Step();
		}

		// A right-drag along a lane deletes the events it passes over, as one change to undo.
		[Fact]
		public void ARightDragDeletesTheEventsItCrosses()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			int count = editor.eventControls.Count;
			Gesture(KeyCode.Mouse1, null, new Vector3(385f, -7f), new Vector3(396f, -7f), new Vector3(407f, -7f), new Vector3(430f, -7f));
			Assert.Equal(count - 1, editor.eventControls.Count);
			Assert.DoesNotContain(editor.eventControls, c => c.levelEvent is LevelEvent_CustomFlash);
			editor.Undo();
			Assert.Contains(editor.eventControls, c => c.levelEvent is LevelEvent_CustomFlash);
		}

		// A press on a slider sets its value from where along it the pointer is, and the panel saves it.
		[Fact]
		public void APressOnASliderSetsItsValue()
		{
			LevelEvent_AddClassicBeat beat = OpenRows();
			editor.SelectEventControl(editor.eventControls_rows[0].Single(c => c.levelEvent is LevelEvent_MakeRow));
			Slider volume = editor.inspectorPanelManager.Get<InspectorPanel_MakeRow>().volumeSlider;
			Gesture(KeyCode.Mouse0, volume.gameObject, volume.transform.position + new Vector3(25f, 0f));
			Assert.Equal(225, editor.rowsData[0].pulseSound.volume);
		}

		// The editor with a copy of examples/play's level and its song open.
		static void OpenPlayExample()
		{
			Boot();
			string level = Path.Combine(dir, "play.rdlevel");
			File.Copy(Path.Combine(Path.GetDirectoryName(ExampleLevel), "..", "play", "level.rdlevel"), level);
			File.Copy(Path.Combine(Path.GetDirectoryName(ExampleLevel), "..", "play", "silence.wav"), Path.Combine(dir, "silence.wav"));
			Open(level);
		}

		// A new level with no template (a row, its song, a classic beat and a theme) is written at the chosen path and plays.
		[Fact]
		public void ANewLevelIsSavedAndPlays()
		{
			Boot();
			FileDialogAnswers.savePath = Path.Combine(dir, "new.rdlevel");
			editor.NewFile();
			EngineWorld.RunFor(0.1f);
			string saved = File.ReadAllText(FileDialogAnswers.savePath);
			Assert.Contains("\"pulseSound\"", saved);
			Assert.Contains("\"type\": \"AddClassicBeat\"", saved);
			Assert.Equal(FileDialogAnswers.savePath, editor.openedFilePath);
			editor.StartPlaying();
			EngineWorld.RunFor(2f);
			Assert.True(editor.isPlaying);
			Assert.Single(editor.game.rows);
		}

		// A new level from a template with its own song, saved into the song's folder: Space plays the song.
		[Fact]
		public void ANewLevelFromATemplatePlaysItsSong()
		{
			Boot();
			string template = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Rhythm Doctor", "template.rdlevel");
			Directory.CreateDirectory(Path.GetDirectoryName(template));
			File.Copy(Path.Combine(Path.GetDirectoryName(ExampleLevel), "..", "play", "level.rdlevel"), template);
			File.Copy(Path.Combine(Path.GetDirectoryName(ExampleLevel), "..", "play", "silence.wav"), Path.Combine(dir, "silence.wav"));
			FileDialogAnswers.savePath = Path.Combine(dir, "new.rdlevel");
			editor.NewFile();
			EngineWorld.RunFor(0.1f);
			editor.StartPlaying();
			EngineWorld.RunFor(1f);
			Assert.NotNull(editor.game.currentLevel.preparedAudioClips["silence.wav"]);
		}

		// An edit is in the game that Space plays at once: the game scene is built again after the change.
		[Fact]
		public void AnEditIsPlayedWithoutStopping()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			ClickTimeline(130f, -21f);
			EngineWorld.Step();
			Assert.Contains(editor.game.currentLevel.levelEvents, e => e is LevelEvent_Flash && e.bar == 2 && e.beat == 3f);
		}

		// Bars before the start bar run at once while scrubbing, with their events; play goes on from the start bar's time.
		[Fact]
		public void PlaysFromTheStartBar()
		{
			OpenPlayExample();
			editor.ScrubToBar(3, false);
			editor.StartPlaying();
			EngineWorld.RunFor(1f);
			scrConductor conductor = editor.game.conductor;
			Assert.False(conductor.isScrubbing);
			Assert.Equal(3, conductor.barNumberUpdateOnBar);
			Assert.InRange(conductor.visualPos, 6.0, 6.5);
			Assert.Equal(1, editor.game.currentLevel.i0);
		}

		[Fact]
		public void PlaysFromTheEditorAndStops()
		{
			OpenPlayExample();
			editor.ScrubToBar(2, false);
			editor.StartPlaying();
			EngineWorld.RunFor(2f);
			Assert.True(editor.isPlaying);
			Assert.Equal(2, editor.game.barToScrubTo);
			editor.StopPlaying();
			EngineWorld.RunFor(0.1f);
			Assert.False(editor.isPlaying);
			Assert.NotNull(editor.game);
		}
	

		static string RowsLevel([CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "examples", "editor", "rows.rdlevel"));

		static LevelEvent_AddClassicBeat OpenRows()
		{
			Boot();
			string level = Path.Combine(dir, "rows.rdlevel");
			File.Copy(RowsLevel(), level);
			Open(level);
			editor.ShowTabSection_Rows();
			LevelEventControl_Base beat = editor.eventControls_rows[0].First(c => c.levelEvent is LevelEvent_AddClassicBeat);
			editor.SelectEventControl(beat);
			return (LevelEvent_AddClassicBeat)beat.levelEvent;
		}

		// A beat made on a row's lane takes the selected beat's settings, keeping its own place and row.
		[Fact]
		public void ANewBeatCopiesTheSelectedBeat()
		{
			OpenRows();
			ClickTimeline(130f, -7f);
			var made = (LevelEvent_AddClassicBeat)editor.selectedControl.levelEvent;
			Assert.Equal((1, 7f, 0, 0.5f, 0.25f), (made.bar, made.beat, made.row, made.tick, made.swing));
		}

		// Only pulses after the syncopated beat of the row's SetRowXs at or before the beat are pulled earlier.
		[Fact]
		public void BreakingIntoFreeTimeUsesTheRowsSetRowXs()
		{
			OpenRows().BreakIntoFreeTimeBeats();
			Assert.Equal(new[] { 1.75f, 2f, 2.625f, 2.875f, 3.625f, 3.875f }, editor.eventControls.Select(c => c.levelEvent).OfType<LevelEvent_PulseFreeTimeBeat>().Select(e => e.beat).OrderBy(b => b));
		}

		// A row moved to another room goes last in it, with its events.
		[Fact]
		public void ARowMovedToAnotherRoomGoesLastThere()
		{
			LevelEvent_AddClassicBeat beat = OpenRows();
			editor.SelectEventControl(editor.eventControls_rows[0].Single(c => c.levelEvent is LevelEvent_MakeRow));
			editor.inspectorPanelManager.Get<InspectorPanel_MakeRow>().room.value = 1;
			Assert.Equal(new[] { "Boy", "Samurai" }, editor.rowsData.Select(r => r.character.ToString()));
			Assert.Equal((1, 1), (beat.row, beat.room));
			Assert.False(editor.MoveRowVertically(editor.rowsData[1], VerticalDirection.Down));
		}

		[Fact]
		public void ClickingTheTimelineHeightHandleCyclesExpanded()
		{
			Open(Boot());
			editor.ShowTabSection_Actions();
			editor.CreateEventControl(new LevelEvent_Flash { y = 13 }, Tab.Actions);
			var handle = editor.timeline.gameObject.AddComponent<TimelineHeightEventTrigger>();
			handle.OnPointerClick(new PointerEventData(EventSystem.current));
			Assert.Equal(15, editor.timeline.rowCellCount);
			handle.OnPointerClick(new PointerEventData(EventSystem.current));
			Assert.Equal(8, editor.timeline.rowCellCount);
		}

		// Dragging the height handle two rows up makes the grid two lanes taller.
		[Fact]
		public void DraggingTheTimelineHeightHandleSizesTheGrid()
		{
			Boot();
			var handle = editor.timeline.GetComponentInChildren<TimelineHeightEventTrigger>();
			Input.mousePosition = Vector3.zero;
			handle.OnPointerDown(new PointerEventData(EventSystem.current));
			Input.mousePosition = new Vector3(0f, 28f, 0f);
			handle.OnDrag(new PointerEventData(EventSystem.current));
			Assert.Equal(154f, ((RectTransform)editor.timeline.scrollviewContent.GetComponentInChildren<TimelineEventTrigger>().transform).sizeDelta.y);
		}

		static void Press(KeyCode key)
		{
			Input.Press(key);
			EngineWorld.Step();
			Input.Release(key);
			EngineWorld.RunFor(0.4f);
		}

		// Calibration from the pause menu of the game played in the editor leaves the editor, its game unloaded first.
		[Fact]
		public void CalibrationFromThePauseMenuLeavesTheEditor()
		{
			OpenRows();
			editor.StartPlaying();
			EngineWorld.RunFor(1f);
			scnGame game = editor.game;
			foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return })
				Press(key);
			Assert.True(game == null);
			Assert.Equal(1f, Time.timeScale);
			EngineWorld.RunFor(1f);
			Assert.Equal("scnCalibration", SceneManager.GetActiveScene().name);
		}

		// A change made outside the panel (MoveCamera's real movement) shows in the panel and marks the level unsaved.
		[Fact]
		public void SaveDataShowsAChangeMadeOutsideThePanel()
		{
			Open(Boot());
			editor.ShowTabSection_Rooms();
			var move = new LevelEvent_MoveCamera();
			editor.SelectEventControl(editor.CreateEventControl(move, Tab.Rooms));
			editor.SaveFile();
			move.realMovement = true;
			move.SaveData();
			Assert.True(editor.hamburgerAsterisk.activeSelf);
			Assert.True(move.inspectorPanel.properties.Single(p => p.name == "window").gameObject.activeSelf);
		}
	

		// The oneshot panel's clone: the same beat one loop interval later on its row.
		[Fact]
		public void CloningAOneshotBeatCopiesItOneIntervalLater()
		{
			Open(Boot());
			editor.ShowTabSection_Rows();
			LevelEventControl_Base oneshot = editor.eventControls_rows[1].Single(c => c.levelEvent is LevelEvent_AddOneshotBeat);
			editor.SelectEventControl(oneshot);
			editor.inspectorPanelManager.Get<InspectorPanel_AddOneshotBeat>().Clone();
			var clone = (LevelEvent_AddOneshotBeat)editor.selectedControl.levelEvent;
			Assert.NotSame(oneshot.levelEvent, clone);
			Assert.Equal((3, 2f, 1, 2, 3), (clone.bar, clone.beat, clone.row, clone.loops, clone.subdivisions));
		}

		// Each row's CPU marker in the ChangePlayersRows panel: its first frame, and the label left of every marker but BlankCPU.
		[Fact]
		public void ChangePlayersRowsShowsEachRowsCPUMarker()
		{
			OpenRows();
			var marker = Sprite.Create(new Texture2D(8, 6), new Rect(0f, 0f, 8f, 6f), new Vector2(0.5f, 0.5f));
			RowEntity.markersDict["BlankCPU1"] = marker;
			editor.ShowTabSection_Actions();
			editor.SelectEventControl(editor.eventControls.Single(c => c.levelEvent is LevelEvent_ChangePlayersRows));
			RowAndPlayer[] rows = editor.inspectorPanelManager.Get<InspectorPanel_ChangePlayersRows>().rows;
			RowEntity.markersDict.Remove("BlankCPU1");
			Assert.Equal((marker, new Vector2(8f, 6f), 0f), (rows[0].cpuMarkerImage.sprite, rows[0].cpuMarkerImage.rectTransform.sizeDelta, rows[0].cpuLabelTrans.offsetMax.x));
			Assert.Equal(-20f, rows[1].cpuLabelTrans.offsetMax.x);
		}
	}
}
