/*
 * Drives the startup scenes: the logo and title, the main menu, first-time setup, saving settings,
 * error reports, debug keys and narration. Each test first makes a fresh temporary working folder,
 * with or without a settings.json, then Start loads the settings, resets the engine, runs the
 * scene's startup methods and takes one step. Press holds its keys for exactly one step, so a
 * combination is seen in a single frame. Boot clears the process-wide statics that the startup
 * fills, so the startup runs in full again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartupTests
	{
		/// <summary>
		/// A null settings value writes no settings.json, so the game sees a first run.
		/// </summary>
		static string FreshUserData(string settings = null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "startup-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			if (settings != null)
			{
				File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), settings);
			}
			return dir;
		}

		static void Start(string scene)
		{
			Persistence.Load();
			EngineWorld.Reset();
			// Invokes the Player.SceneSetup method named like each built object, if one exists.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
			// One step after startup lets the scene's first update run before the test acts.
			EngineWorld.Step();
		}

		/// <summary>
		/// All the keys are down in the same step and released after it; callers hold modifiers
		/// such as Ctrl around the call to form combinations.
		/// </summary>
		static void Press(params KeyCode[] keys)
		{
			foreach (KeyCode key in keys)
			{
				Input.Press(key);
			}
			EngineWorld.Step();
			foreach (KeyCode key in keys)
			{
				Input.Release(key);
			}
		}

		// The startup runs again, as at the program's start.
		static void Boot()
		{
			// If hasInitialized stayed set, startup would skip its work. Nulling _data makes
			// RDConstants load again, and clearing the editor tables makes the test see them
			// filled by this run, not left over from an earlier one.
			RDStartup.hasInitialized = false;
			typeof(RDConstants).GetField("_data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			RDEditorConstants.levelEventTabs.Clear();
			RDEditorConstants.hiddenEvents.Clear();
			RDEditorConstants.eventKeyCodes.Clear();
			RDEditorConstants.gameSoundGroups.Clear();
			Start("scnLogo");
		}

		[Fact]
		public void BootLogsEveryStepAndFillsTheTables()
		{
			FreshUserData();
			string log = PlayLevelTests.Log(Boot);

			Assert.Contains("Startup: <color=green>RDStartup done!</color>", log);
			Assert.DoesNotContain("[Exception]", log);
			Assert.DoesNotContain("[Error]", log);
			Assert.Equal(12, GC.levelMetadata.Count);
			Assert.Equal(LevelType.Boss, GC.levelMetadata[Level.Boss2].type);
			// There must be one table per Tab value, and the Rows tab needs one key code per
			// event.
			Assert.Equal(Enum.GetValues<Tab>().Length, RDEditorConstants.levelEventTabs.Count);
			Assert.Equal(RDEditorConstants.levelEventTabs[Tab.Rows].Count, RDEditorConstants.eventKeyCodes[Tab.Rows].Count);
			Assert.Contains(LevelEventType.MakeRow, RDEditorConstants.hiddenEvents[Tab.Rows]);
			Assert.Equal(Enum.GetValues<Character>().Length, scrChar.baseCharacterAnimations.Count);
		}

		[Theory]
		[InlineData(null, "scnMenu")]
		[InlineData("/levels/song.rdlevel", "scnCLS")]
		public void TitleKeyPlaysTheButtonSoundFadesAndLeaves(string levelArgument, string nextScene)
		{
			FreshUserData("{\"didCalibration\": true}");
			Start("scnLogo");
			// Set after startup and before the key press; with a level path the title leaves for
			// scnCLS instead of the menu.
			UrlProtocolHandler.argument = levelArgument;
			scnLogo logo = UnityEngine.Object.FindObjectOfType<scnLogo>();

			Press(KeyCode.Space);
			// 0.25 s into the fade, the fader's alpha must lie between 0.2 and 0.95.
			EngineWorld.RunFor(0.25f);
			Assert.NotNull(GameObject.Find("AudioManager/sndPagerButton"));
			Assert.InRange(logo.canvasFader.color.a, 0.2f, 0.95f);

			// Waits at most 30 steps for the scene to change.
			for (int frame = 0; frame < 30 && SceneManager.GetActiveScene().name == "scnLogo"; frame++)
			{
				EngineWorld.Step();
			}
			Assert.Equal(nextScene, SceneManager.GetActiveScene().name);
			if (levelArgument != null)
			{
				// One more step lets scnCLS take the argument, which clears urlProtocolArg.
				EngineWorld.Step();
				Assert.Equal(levelArgument, scnGame.currentLevelPath);
				Assert.Equal(LevelSource.ExternalPath, scnGame.levelToLoadSource);
				Assert.Null(scnCLS.urlProtocolArg);
			}
		}

		[Theory]
		[InlineData(0, "scnLevelSelect")]
		[InlineData(1, "scnEditor")]
		[InlineData(2, "scnMenu")]
		[InlineData(3, null)]
		public void TheMainMenuLeadsToTheLevelSelectTheEditorTheSettingsOrQuits(int downs, string nextScene)
		{
			FreshUserData("{\"didCalibration\": true}");
			// Cleared so the menu goes to the default level select scene.
			scnBase.currentLevelSelect = null;
			Start("scnMenu");
			scnMenu menu = UnityEngine.Object.FindObjectOfType<scnMenu>();
			for (int i = 0; i < downs; i++)
			{
				Press(KeyCode.DownArrow);
			}
			// The number of downs picks the item: 0 level select, 1 editor, 2 settings, 3 quit;
			// the selected item's text starts with "> ".
			Assert.StartsWith("> ", new[] { menu.levelSelect, menu.levelEditor, menu.settings, menu.quit }[downs].text);

			Press(KeyCode.Return);
			EngineWorld.RunFor(0.1f);
			Assert.Equal(nextScene == null, Application.quitRequested);
			if (nextScene != null)
			{
				Assert.Equal(nextScene, SceneManager.GetActiveScene().name);
			}
			// Only settings keeps scnMenu and shows its settings menu; after a scene change the
			// destroyed menu compares equal to null under Unity's null check.
			Assert.Equal(downs == 2, menu != null && menu.settingsMenu.showing && menu.settingsMenu.currentModeName == PauseModeName.MainMenuSettings);
		}

		[Theory]
		[InlineData(null)]
		[InlineData("{\"didCalibration\": true, \"forceFirstTimeSetup\": true}")]
		public void WithoutCalibrationOrForcedTheSetupMenuShowsAndHoldsTheKeys(string settings)
		{
			FreshUserData(settings);
			Start("scnLogo");
			scnLogo logo = UnityEngine.Object.FindObjectOfType<scnLogo>();
			EngineWorld.RunFor(0.3f);
			Assert.True(logo.firstTimeSetupMenu.showing);
			Assert.True(Narration.IsEnabled);
			Assert.Equal(0.5f, logo.firstTimeSetupMenuBackground.color.a, 3);
			Assert.Equal(0f, logo.titleText.color.a);

			// The setup menu takes the key, so the scene stays and no button sound plays.
			Press(KeyCode.Space);
			EngineWorld.RunFor(1f);
			Assert.Equal("scnLogo", SceneManager.GetActiveScene().name);
			Assert.Null(GameObject.Find("AudioManager/sndPagerButton"));
		}

		[Fact]
		public void SettingsAreSavedOnQuitAndLoadedNextRun()
		{
			string dir = FreshUserData();
			Start("scnLogo");
			Persistence.SetGlobalVolume(3);
			// Quit saves volume 3; the 9 set afterwards lives only in memory, so reading 3 after
			// Load proves it came from the file.
			EngineWorld.Quit();

			Persistence.SetGlobalVolume(9);
			Persistence.Load();
			Assert.Equal(3, Persistence.GetVolume("Global"));
			Assert.True(Persistence.GetDefaultResolution());
			Assert.True(File.Exists(Path.Combine(dir, "UserData", "settings.json")));
		}

		// The startup clears the last run's error reports; then a logged error is kept in a report and shown on the error
		// canvas, and a warning is not.
		[Fact]
		public void ALoggedErrorWritesItsReportAndShowsItAndAWarningDoesNot()
		{
			string errors = Path.Combine(FreshUserData(), "UserData", "Errors");
			Directory.CreateDirectory(errors);
			// A report left by an earlier run, which startup must remove.
			File.WriteAllText(Path.Combine(errors, "error1.txt"), "last run");
			Boot();
			Assert.False(Directory.Exists(errors));

			Debug.LogWarning("a warning");
			Assert.False(Directory.Exists(errors));
			string message = "an error " + Guid.NewGuid();
			Debug.LogError(message);
			// The error must produce exactly one report file.
			string report = File.ReadAllText(Assert.Single(Directory.GetFiles(errors)));
			Assert.StartsWith("Error:\n" + message + "\n", report);
			Assert.Equal(report, GameObject.Find("errorCanvas(Clone)").GetComponentInChildren<UnityEngine.UI.Text>().text);
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, false)]
		public void CtrlHomeTogglesDebugModeOnlyForDevs(bool noPro, bool toggles)
		{
			FreshUserData();
			Start("scnMenu");
			// NoPro set to true blocks the toggle; finally resets both flags because
			// DebugSettings.instance is shared by all tests.
			DebugSettings.instance.NoPro = noPro;
			DebugSettings.instance.Debug = false;
			try
			{
				Input.Press(KeyCode.LeftControl);
				Press(KeyCode.Home);
				Input.Release(KeyCode.LeftControl);
				Assert.Equal(RDBase.isDev, toggles);
				Assert.Equal(toggles, DebugSettings.instance.Debug);
			}
			finally
			{
				DebugSettings.instance.NoPro = false;
				DebugSettings.instance.Debug = false;
			}
		}

		[Fact]
		public void CtrlShiftLRevealsTheDataFolder()
		{
			string dir = FreshUserData();
			Start("scnMenu");
			string log = PlayLevelTests.Log(() =>
			{
				Input.Press(KeyCode.LeftControl);
				Input.Press(KeyCode.LeftShift);
				Press(KeyCode.L);
				Input.Release(KeyCode.LeftShift);
				Input.Release(KeyCode.LeftControl);
			});
			Assert.Contains("OpenURL file://" + Path.Combine(dir, "UserData"), log);
		}

		[Theory]
		[InlineData(null, "no settings.json yet")]
		[InlineData("not json {", "could not be read")]
		[InlineData("[1, 2]", "could not be read")]
		public void AMissingOrUnreadableSaveFileStartsWithDefaults(string settings, string message)
		{
			FreshUserData(settings);
			// Set before Load, so the asserts show that Load reset it to the default rather than
			// keeping the value in memory.
			Persistence.SetDidCalibration(true);
			string log = PlayLevelTests.Log(Persistence.Load);
			Assert.Contains(message, log);
			Assert.False(Persistence.GetDidCalibration());
			Assert.True(Persistence.GetShowStartupWarnings());
			Persistence.GetCalibrationValues(out float visual, out _, out _, out _);
			Assert.Equal(RDCalibration.NotSet, visual);
		}

		[Theory]
		[InlineData(false, false, NarrationCategory.Navigation, false)]
		[InlineData(true, false, NarrationCategory.Navigation, true)]
		[InlineData(true, false, NarrationCategory.Subtitles, false)]
		[InlineData(true, true, NarrationCategory.Subtitles, true)]
		public void NarrationSpeaksOnlyWhenOnAndItsCategoryIsOn(bool forced, bool subtitles, NarrationCategory category, bool spoken)
		{
			FreshUserData();
			Persistence.Load();
			Persistence.SetNarrateSubtitles(subtitles);
			// Navigation speech needs narration forced on, and Subtitles speech also needs the
			// subtitle setting, as the four data rows show.
			Narration.LoadNarration(false);
			if (forced)
			{
				Narration.ForceNarrationOn(false);
			}
			string log = PlayLevelTests.Log(() => Narration.Say("hello", category));
			Assert.Equal(spoken, log.Contains("Narration: hello"));
		}
	}
}
