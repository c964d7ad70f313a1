/*
 * Checks window-dance events (moving, swaying, renaming, hiding, room content, reordering, main
 * window, desktop colour and resizing), the choice between real system windows and windows drawn
 * inside the game, and how the saved window comes back after a dance. Start clears the shared
 * statics through Dispose, writes the level into a fresh folder as an external level and boots the
 * game scene. RunTo then steps until the song time is reached. Dancer and OS reach a window's
 * dancer and its OS window by index in the choreographer.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Windows;
using Xunit;

namespace Game.Tests
{
	public class WindowsTests : IDisposable
	{
		// Bars are 4 s long (120 BPM, 8 crotchets). The monitor is 1920 x 1080, so a window at scale 1 is 704 x 396.
		static string Level(params string[] events) => "{ \"settings\": { \"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": [], \"events\": ["
			+ "{ \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"none.wav\", \"offset\": 0}, \"bpm\": 120 }"
			+ string.Concat(events.Select(e => ", " + e)) + "] }";

		public void Dispose()
		{
			// Besides tearing down, Start calls this so that each test begins windowed at 1920 by
			// 1080, at normal speed and with window movement off.
			scnGame.levelToLoadSource = LevelSource.InternalPath;
			scnGame.levelSpeed = 1f;
			Screen.SetResolution(1920, 1080, FullScreenMode.Windowed);
			RDC.windowMovement = WindowMovement.None;
		}

		static void Start(string level)
		{
			new WindowsTests().Dispose();
			string dir = Path.Combine(Path.GetTempPath(), "windows-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), level);
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnGame");
		}

		static void RunTo(double songTime)
		{
			// Keeps stepping while the conductor is missing or the game hasn't started, so a small
			// target such as 0.1 can't end the wait before the level begins.
			while (scrConductor.instance == null || !scnGame.instance.started || scrConductor.instance.visualPos < songTime)
			{
				EngineWorld.Step();
			}
		}

		static WindowDancer Dancer(int window) => scnGame.instance.windowChoreographer.dancers[window];

		static OSWindow OS(int window) => Dancer(window).window.osWindow;

		[Fact]
		public void MoveEasesTheWindowToItsPositionOverItsDurationAndSwayThenSwingsItAlongItsAngle()
		{
			Start(Level(
				"{ \"type\": \"NewWindowDance\", \"bar\": 2, \"beat\": 1, \"preset\": \"Move\", \"position\": [25, 75], \"easingDuration\": 2, \"ease\": \"Linear\" }",
				"{ \"type\": \"NewWindowDance\", \"bar\": 3, \"beat\": 1, \"preset\": \"Sway\", \"position\": [25, 75], \"amplitude\": 10, \"angle\": 0, \"frequency\": 0.5, \"easeType\": \"Mirror\", \"subEase\": \"Linear\", \"easingDuration\": 0 }"));
			RunTo(3.9);
			// Before bar 2 the 704 by 396 window sits centred: (1920 - 704) / 2 = 608 and (1080 -
			// 396) / 2 = 342.
			Assert.Equal(new Vector2Int(608, 342), OS(0).position);
			RunTo(4.5);
			// Halfway between 608 and 128 is 368, which falls within this range at 4.5 s, so the
			// 2-beat ease lasts 1 s.
			Assert.InRange(OS(0).position.x, 355, 380);
			RunTo(5.5);
			// The window's centre goes 25% across (480) and 75% up, which is 270 px from the top.
			// Taking away half of 704 by 396 gives (128, 72).
			Assert.Equal(new Vector2Int(128, 72), OS(0).position);
			// A mirrored sway at 0.5 a beat (one a second) starts from the centre and is 10% of the monitor (192 px) away a
			// quarter of a second later.
			RunTo(8.25);
			Assert.InRange(OS(0).position.x, 300, 320);
			Assert.Equal(72, OS(0).position.y);
			RunTo(8.75);
			// Half a second later the sway is at the far side: 128 - 192 = -64.
			Assert.InRange(OS(0).position.x, -64, -44);
		}

		// Without window movement the windows are drawn in the game's own screen (a 1056 x 594 window here, where a window at
		// scale 1 is 352 x 198) and no window of the system moves; with it they are the system's windows, moving on the monitor.
		[Theory]
		[InlineData(WindowMovement.None, 88, 50)]
		[InlineData(WindowMovement.Full, 128, 72)]
		public void WindowMovementDecidesWhetherTheSystemsWindowsMoveOrTheGameDrawsThem(WindowMovement movement, int x, int y)
		{
			Start(Level("{ \"type\": \"NewWindowDance\", \"bar\": 2, \"beat\": 1, \"preset\": \"Move\", \"position\": [25, 75], \"easingDuration\": 0 }"));
			RDC.windowMovement = movement;
			// The resolution is set after Start, so the drawn windows use the 1056 by 594 screen.
			// The target is then 25% of 1056 - 176 = 88 and 594 / 4 - 99 = 49.5, shown as 50.
			Screen.SetResolution(1056, 594, FullScreenMode.Windowed);
			RunTo(4.5);
			bool real = movement != WindowMovement.None;
			Assert.Equal(real, scnGame.instance.windowChoreographer is RealWindowChoreographer);
			Assert.Equal(!real, scnGame.instance.simulateWD.gameObject.activeSelf);
			// Drawn windows hang under simulateWD's transform, while real system windows have no
			// parent.
			Assert.Equal(real ? null : scnGame.instance.simulateWD.transform, OS(0).transform.parent);
			Assert.Equal(new Vector2Int(x, y), OS(0).position);
		}

		[Fact]
		public void WindowsAreRenamedAppendedAndResetHiddenMadeFramelessAndTransparentAndShowARoom()
		{
			Start(Level(
				"{ \"type\": \"RenameWindow\", \"bar\": 1, \"beat\": 2, \"y\": 1, \"action\": \"Rename\", \"text\": \"Left\" }",
				"{ \"type\": \"RenameWindow\", \"bar\": 1, \"beat\": 3, \"y\": 1, \"action\": \"Append\", \"text\": \" side\" }",
				"{ \"type\": \"RenameWindow\", \"bar\": 1, \"beat\": 2, \"y\": 0, \"action\": \"Rename\", \"text\": \"Gone\" }",
				"{ \"type\": \"RenameWindow\", \"bar\": 1, \"beat\": 3, \"y\": 0, \"action\": \"Reset\" }",
				"{ \"type\": \"HideWindow\", \"bar\": 1, \"beat\": 2, \"y\": 0, \"show\": false, \"frameless\": true }",
				"{ \"type\": \"HideWindow\", \"bar\": 1, \"beat\": 2, \"y\": 1, \"show\": true, \"transparent\": true }",
				"{ \"type\": \"SetWindowContent\", \"bar\": 1, \"beat\": 2, \"y\": 1, \"contentMode\": \"Room\", \"roomIndex\": 2, \"position\": [30, 60], \"zoom\": 150, \"angle\": 15, \"duration\": 1 }"));
			// All these events fall on beats 2 and 3 (0.5 s and 1 s), so every change has happened
			// by 2 s.
			RunTo(2);
			Assert.Equal(("Game", false, true, false), (OS(0).title, OS(0).visible, OS(0).frameless, OS(0).transparent));
			Assert.Equal(("Left side", true, false, true), (OS(1).title, OS(1).visible, OS(1).frameless, OS(1).transparent));
			Assert.Equal((2, new Vector2(30f, 60f), 150f, 15f), (Dancer(1).roomIndex, Dancer(1).camPosition, Dancer(1).camZoom, Dancer(1).camAngle));
			// The window given no content keeps a room index of -1.
			Assert.Equal(-1, Dancer(0).roomIndex);
		}

		[Fact]
		public void ReorderPutsTheFirstWindowOnTopAndOnlyTheMainWindowShowsTheInterface()
		{
			Start(Level(
				"{ \"type\": \"RenameWindow\", \"bar\": 1, \"beat\": 1, \"y\": 2, \"action\": \"Reset\" }",
				"{ \"type\": \"ReorderWindows\", \"bar\": 1, \"beat\": 2, \"order\": [2, 0, 1] }",
				"{ \"type\": \"SetMainWindow\", \"bar\": 1, \"beat\": 2, \"y\": 2 }"));
			RunTo(0.1);
			// At first window 0 has the highest order, 3. After ReorderWindows [2, 0, 1], the
			// first window listed gets the highest order: window 2 gets 3, window 0 gets 2 and
			// window 1 gets 1.
			Assert.Equal(new[] { 3, 2, 1 }, new[] { OS(0).order, OS(1).order, OS(2).order });
			Assert.True(Dancer(0).window.shouldRenderUI);
			RunTo(1);
			Assert.Equal(new[] { 2, 1, 3 }, new[] { OS(0).order, OS(1).order, OS(2).order });
			Assert.Equal(new[] { false, false, true }, scnGame.instance.windowChoreographer.dancers.Select(d => d.window.shouldRenderUI));
		}

		[Fact]
		public void TheDesktopColourEasesFromItsStartToItsEndColour()
		{
			Start(Level("{ \"type\": \"DesktopColor\", \"bar\": 1, \"beat\": 2, \"startColor\": \"000000\", \"endColor\": \"ff0000\", \"duration\": 2, \"ease\": \"Linear\" }"));
			RunTo(1);
			// The ease starts at beat 2 (0.5 s) and lasts two beats (1 s), so at 1 s red is about
			// halfway. By 2 s it has reached full red.
			Assert.InRange(scnGame.instance.simulateWD.background.color.r, 0.45f, 0.55f);
			RunTo(2);
			Assert.Equal(Color.red, scnGame.instance.simulateWD.background.color);
		}

		[Fact]
		public void WindowResizeScalesTheWindowItNamesOnly()
		{
			Start(Level("{ \"type\": \"WindowResize\", \"bar\": 1, \"beat\": 2, \"y\": 1, \"scale\": [2, 1], \"zoomMode\": \"Max\", \"duration\": 0, \"ease\": \"Linear\" }"));
			RunTo(1);
			// Only window 1 is scaled: 2 × 704 = 1408 wide, while window 0 stays 704 by 396.
			Assert.Equal(new Vector2Int(1408, 396), OS(1).size);
			Assert.Equal(new Vector2Int(704, 396), OS(0).size);
		}

		[Fact]
		public void ALevelWithoutWindowEventsHasNoChoreographer()
		{
			Start(Level());
			RunTo(0.5);
			Assert.Null(scnGame.instance.windowChoreographer);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<OSWindow>());
		}

		// After a window dance changed the resolution, the saved windowed position comes back if the window fits the monitor,
		// else the window is centred; then the title is set.
		[Theory]
		[InlineData(100, 50, 100, 50)]
		[InlineData(1000, 600, 320, 180)]
		public void TheSavedWindowPositionAndTitleComeBackAfterAWindowDanceChangedTheResolution(int x, int y, int shownX, int shownY)
		{
			Start(Level());
			RunTo(0.1);
			// Saves a 1280 by 720 windowed setting. At (100, 50) the window fits the 1920 by 1080
			// monitor and stays there. At (1000, 600) it would spill over, so it is centred at
			// ((1920 - 1280) / 2, (1080 - 720) / 2) = (320, 180).
			File.WriteAllText(Path.Combine("UserData", "settings.json"), $"{{\"hasWindowDanceChangedResolution\": true, \"isFullscreen\": false, \"resolutionWidth\": 1280, \"resolutionHeight\": 720, \"windowXPosition\": {x}, \"windowYPosition\": {y}}}");
			Persistence.Load();
			// The title is cleared first, so the NotNull check shows it was set again.
			WindowChoreographer.playerWindow.title = null;
			Assert.True(scrVfxControl.CheckForWindowDanceChanges());
			EngineWorld.RunFor(0.6f);
			Assert.Equal(new Vector2Int(shownX, shownY), WindowChoreographer.playerWindow.GetPosition());
			Assert.NotNull(WindowChoreographer.playerWindow.title);
			// The flag in the saved settings is cleared once the window has been restored.
			Assert.False(Persistence.GetHasWindowDanceChangedResolution());
		}
	}
}
