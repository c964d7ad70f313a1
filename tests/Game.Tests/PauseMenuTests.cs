/*
 * Plays a short external level and drives the pause menu and its settings pages with simulated
 * keys. It checks time, song position, scene changes and what Persistence saves. PlayLevel builds
 * a fresh folder with settings, level and a silent song, loads it as an external level and runs it
 * for 2 s. Press taps a key for one frame, then lets 0.5 s pass. Mode finds the open page by name,
 * and Value finds the value text of one named row.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PauseMenuTests : IDisposable
	{
		const string Level = """
			{
				"settings": { "version": 65, "rankLowerBounds": [0, 20, 15, 10, 5, 0] },
				"rows": [],
				"events": [
					{ "type": "PlaySong", "bar": 1, "beat": 1, "song": {"filename": "song.wav", "offset": 0}, "bpm": 120 },
					{ "type": "FinishLevel", "bar": 9, "beat": 1 }
				]
			}
			""";

		// Montage2 with its checkpoints at bars 286 and 213: fast up to bar 213, then a bar of 4 s.
		const string CheckpointLevel = """
			{
				"settings": { "version": 65, "customClass": "Montage2", "rankLowerBounds": [0, 20, 15, 10, 5, 0] },
				"rows": [
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 0, "rowType": "Classic", "player": "CPU", "character": "Paige", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 1, "rowType": "Classic", "player": "CPU", "character": "Paige", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 2, "rowType": "Classic", "player": "CPU", "character": "Paige", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 3, "rowType": "Classic", "player": "CPU", "character": "Paige", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 4, "rowType": "Classic", "player": "CPU", "character": "Paige", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 5, "rowType": "Classic", "player": "P1", "character": "Paige", "rooms": [0] }
				],
				"events": [
					{ "type": "SetBeatsPerMinute", "bar": 1, "beat": 1, "beatsPerMinute": 12000 },
					{ "type": "SetCrotchetsPerBar", "bar": 1, "beat": 1, "crotchetsPerBar": 4 },
					{ "type": "SetBeatsPerMinute", "bar": 213, "beat": 1, "beatsPerMinute": 60 }
				]
			}
			""";

		// A level with a 20 s silent song (8-bit mono WAV, 1000 samples a second) in a fresh folder, played for 2 s.
		static scnGame PlayLevel(string settings = "{\"didCalibration\": true}", string level = Level)
		{
			string dir = Path.Combine(Path.GetTempPath(), "pause-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), settings);
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), level);
			PlayLevelTests.WriteWav(Path.Combine(dir, "song.wav"), 20f);
			Directory.SetCurrentDirectory(dir);
			// Statics a previous test may have changed are reset before the scene starts.
			scnGame.levelSpeed = 1f;
			scnGame.pauseBlocked = false;
			scnBase.currentLevelSelect = null;
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnGame");
			EngineWorld.RunFor(2f);
			return scnGame.instance;
		}

		public void Dispose()
		{
			// Restores the level select, calibration target, narration and language that the menu
			// tests change.
			scnBase.currentLevelSelect = null;
			scnCalibration.nextSceneName = null;
			Persistence.SetNarration(false);
			Narration.LoadNarration(false);
			RDString.ChangeLanguage(SystemLanguage.English, false);
		}

		/// <summary>
		/// Each Press adds half a second of world time, which the song-time checks include.
		/// </summary>
		static void Press(KeyCode key)
		{
			Input.Press(key);
			EngineWorld.Step();
			Input.Release(key);
			EngineWorld.RunFor(0.5f);
		}

		/// <summary>
		/// currentModeName matches the name of a child of modesContainer.
		/// </summary>
		static PauseMenuMode Mode(scnGame game) => game.pauseMenu.modesContainer.Find(game.pauseMenu.currentModeName.ToString()).GetComponent<PauseMenuMode>();

		/// <summary>
		/// Value arrows are found by their parent's name, which must be unique on the page.
		/// </summary>
		static Text Value(PauseMenuMode mode, string row) => mode.GetComponentsInChildren<PauseModeContentArrows>().Single(a => a.transform.parent.name == row).valueText;

		// Opens the settings from the pause menu (its fourth row), then the category to the right of the general one.
		static PauseMenuMode OpenSettingsCategory(scnGame game, int categoriesToTheRight)
		{
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Space);
			for (int i = 0; i < categoriesToTheRight; i++)
				Press(KeyCode.RightArrow);
			Press(KeyCode.DownArrow);
			return Mode(game);
		}

		[Fact]
		public void EscapeStopsTimeAndSongShowsTheMenuAndContinuesWhereItStopped()
		{
			scnGame game = PlayLevel();
			Press(KeyCode.Escape);
			// Read after the menu has opened, so the later comparison covers the full paused
			// second.
			double songTime = game.conductor.currentSong.time;
			EngineWorld.RunFor(1f);
			Assert.True(game.paused);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(songTime, game.conductor.currentSong.time);
			Assert.True(game.pauseMenu.gameObject.activeSelf);
			PauseMenuMode mode = Mode(game);
			Assert.Equal("Game", mode.name);
			Assert.Equal("Paused", mode.titleText.text);

			// The hidden checkpoint row is stepped over, and the list wraps at its ends.
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			// From Resume at 0, Down goes to 1, then skips hidden row 2 to reach 3. Three Ups go
			// 3, 1, 0 and then wrap to the last row, 4.
			Assert.Equal(3, mode.CurrentContentIndex);
			Press(KeyCode.UpArrow);
			Press(KeyCode.UpArrow);
			Press(KeyCode.UpArrow);
			Assert.Equal(4, mode.CurrentContentIndex);

			Press(KeyCode.Escape);
			Assert.False(game.paused);
			Assert.False(game.pauseMenu.gameObject.activeSelf);
			EngineWorld.RunFor(1f);
			// One second of RunFor plus the 0.5 s of the Escape press gives about 1.5 s of song.
			Assert.InRange(game.conductor.currentSong.time, songTime + 1.4, songTime + 1.6);

			// Resume, the first row (one down from the last, where the selection stayed), continues too.
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Space);
			Assert.False(game.paused);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void RestartLoadsTheLevelAgainFromItsStart()
		{
			scnGame game = PlayLevel();
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Space);
			EngineWorld.RunFor(1f);
			// Unity's equality reports a destroyed object as null, so this shows the old scene
			// object is gone.
			Assert.True(game == null);
			Assert.False(scnGame.instance.paused);
			Assert.InRange(scnGame.instance.conductor.currentSong.time, 0.1, 1.0);
		}

		[Fact]
		public void RestartFromCheckpointStartsAgainAtTheLastCheckpointPassed()
		{
			// At 12000 BPM and four crotchets a bar, each of the first 212 bars lasts 0.02 s, 4.24
			// s in all. Bar 213 then lasts 4 s, so after 9 s of play the conductor is in bar 214.
			scnGame game = PlayLevel(level: CheckpointLevel);
			EngineWorld.RunFor(7f);
			Assert.Equal(214, game.conductor.barNumber);
			Press(KeyCode.Escape);
			Press(KeyCode.DownArrow);
			// Once the checkpoint is passed its row is shown, so two Downs now land on it instead
			// of the row beyond.
			Press(KeyCode.DownArrow);
			Press(KeyCode.Space);
			EngineWorld.RunFor(1f);
			Assert.True(game == null);
			Assert.Equal(213, scnGame.instance.conductor.barNumber);
		}

		[Fact]
		public void ChangingAVolumeOrWindowMovementIsShownSavedAndStopsAtItsEnds()
		{
			scnGame game = PlayLevel("{\"didCalibration\": true, \"GlobalVolume\": 9}");
			PauseMenuMode audio = OpenSettingsCategory(game, 1);
			Assert.Equal("Audio", audio.titleText.text);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			// The volume starts at 9 from the settings; the second Right leaves it at 10.
			Assert.Equal("10", Value(audio, "Volume").text);
			// Saved at once, with no confirmation.
			Assert.Equal(10, Persistence.GetVolume("Global"));

			// Up returns to the category row, Right moves to Accessibility, and Down enters its
			// list.
			Press(KeyCode.UpArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.DownArrow);
			Assert.Equal("Accessibility", audio.titleText.text);
			Press(KeyCode.LeftArrow);
			Assert.Equal("None", Value(audio, "WindowMovement").text);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			Assert.Equal("Full", Value(audio, "WindowMovement").text);
			Assert.Equal(WindowMovement.Full, Persistence.GetWindowMovement());

			EngineWorld.Quit();
			// Reloading after quitting shows both values were written out, not just held in
			// memory.
			Persistence.Load();
			Assert.Equal(10, Persistence.GetVolume("Global"));
			Assert.Equal(WindowMovement.Full, Persistence.GetWindowMovement());
		}

		// A language is saved only when confirmed; one without a strings file keeps the English strings, as at startup.
		[Fact]
		public void ALanguageIsSavedWhenConfirmedAndFallsBackToEnglishStrings()
		{
			scnGame game = PlayLevel();
			PauseMenuMode settings = OpenSettingsCategory(game, 0);
			Press(KeyCode.DownArrow);
			Press(KeyCode.RightArrow);
			Assert.Equal("Estonian", Value(settings, "Language").text);
			// The language is only shown here; Persistence still returns English until Space
			// confirms it.
			Assert.Equal(SystemLanguage.English, Persistence.GetLanguage());
			Press(KeyCode.Space);
			Assert.Equal(SystemLanguage.Estonian, RDString.language);
			Assert.Equal("Estonian", Value(settings, "Language").text);
			Assert.Equal("Settings", settings.titleText.text);

			EngineWorld.Quit();
			Persistence.Load();
			Assert.Equal(SystemLanguage.Estonian, Persistence.GetLanguage());
		}

		// The scope waits for confirmation and stops at its last value; percentages move in tens, or ones with shift, down to 0.
		[Fact]
		public void AccessibilityScopeAndPercentagesAreSavedAndStopAtTheirEnds()
		{
			scnGame game = PlayLevel("{\"didCalibration\": true, \"backgroundDimming\": 10}");
			PauseMenuMode accessibility = OpenSettingsCategory(game, 2);
			Press(KeyCode.DownArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			Assert.Equal("All levels", Value(accessibility, "AccessibilityScope").text);
			// The scope is shown but not saved until Space confirms it.
			Assert.Equal(AccessibilityScope.StoryLevelsOnly, Persistence.GetAccessibilityScope());
			Press(KeyCode.Space);
			Assert.Equal(AccessibilityScope.AllLevels, Persistence.GetAccessibilityScope());

			Press(KeyCode.DownArrow);
			Press(KeyCode.LeftArrow);
			Input.Press(KeyCode.LeftShift);
			Press(KeyCode.LeftArrow);
			Input.Release(KeyCode.LeftShift);
			// A plain Left takes 10 from the flash intensity and a shifted Left takes 1, so from
			// 100 it reaches 89.
			Assert.Equal("89", Value(accessibility, "FlashIntensity").text);
			Assert.Equal(89, Persistence.GetFlashIntensity());
			Press(KeyCode.DownArrow);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.LeftArrow);
			// The dimming set to 10 in the settings drops to 0, and the second Left leaves it
			// there.
			Assert.Equal("0", Value(accessibility, "BackgroundDimming").text);
			Assert.Equal(0, Persistence.GetBackgroundDimming());
		}

		// Narration turns on when confirmed and says so; the system voice likewise; restoring the defaults resets both rows.
		[Fact]
		public void NarrationSettingsAreConfirmedAndRestoredToTheirDefaults()
		{
			scnGame game = PlayLevel();
			OpenSettingsCategory(game, 2);
			// Seven rows down the accessibility page is the entry that opens the narration page.
			for (int i = 0; i < 7; i++)
				Press(KeyCode.DownArrow);
			Press(KeyCode.Space);
			PauseMenuMode narration = Mode(game);
			Assert.Equal("NarrationSettings", narration.name);
			string log = PlayLevelTests.Log(() =>
			{
				Press(KeyCode.RightArrow);
				Press(KeyCode.Space);
			});
			Assert.True(Narration.IsEnabled);
			Assert.True(Persistence.GetNarration());
			Assert.Contains("Narration: Narration On", log);

			for (int i = 0; i < 3; i++)
				Press(KeyCode.DownArrow);
			Press(KeyCode.LeftArrow);
			// This row changes on Left without confirmation.
			Assert.False(Persistence.GetNarrateSubtitles());
			for (int i = 0; i < 5; i++)
				Press(KeyCode.DownArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.Space);
			Assert.Contains("Narration (SAPI)", PlayLevelTests.Log(() => Press(KeyCode.DownArrow)));
			// Space is tapped with only 0.3 s after it, less than Press waits, and the static
			// image is checked at that point.
			Input.Press(KeyCode.Space);
			EngineWorld.Step();
			Input.Release(KeyCode.Space);
			EngineWorld.RunFor(0.3f);
			Assert.True(game.pauseMenu.staticImage.activeSelf);
			Assert.Equal("On", Value(narration, "NarrateSubtitles").text);
			Assert.Equal("Off", Value(narration, "ForceSAPINarration").text);
			Assert.DoesNotContain("(SAPI)", PlayLevelTests.Log(() => Press(KeyCode.UpArrow)));
			Assert.False(game.pauseMenu.staticImage.activeSelf);
		}

		// Quit, the last row, is reached by wrapping up from the first; calibration is the first row of the settings.
		[Theory]
		[InlineData(false, "scnCLS")]
		[InlineData(true, "scnCalibration")]
		public void QuitAndCalibrationGoToTheirScenes(bool calibration, string scene)
		{
			scnGame game = PlayLevel();
			// The level select that quitting returns to.
			scnBase.currentLevelSelect = "scnCLS";
			scnCalibration.nextSceneName = null;
			if (calibration)
				OpenSettingsCategory(game, 0);
			else
			{
				Press(KeyCode.Escape);
				// Up from Resume wraps to Quit, the last row.
				Press(KeyCode.UpArrow);
			}
			Press(KeyCode.Space);
			EngineWorld.RunFor(0.5f);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
			// Calibration records scnGame as the scene to go to next; quitting leaves it null.
			Assert.Equal(calibration ? "scnGame" : null, scnCalibration.nextSceneName);
		}

		// In the level select, Escape first closes the level's panel, then opens the menu; Quit is reached by wrapping up.
		[Fact]
		public void QuitFromTheLevelSelectsMenuGoesToTheMainMenu()
		{
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnLevelSelect");
			EngineWorld.RunFor(1f);
			// The first Escape closes the level's panel and the second opens the menu.
			Press(KeyCode.Escape);
			Press(KeyCode.Escape);
			Press(KeyCode.UpArrow);
			Press(KeyCode.Space);
			EngineWorld.RunFor(0.5f);
			Assert.Equal("scnMenu", SceneManager.GetActiveScene().name);
		}
	}
}
