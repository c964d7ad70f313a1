/*
 * Feeds simulated touches, stick axes and scene changes through the engine and checks what RDInput
 * and the game report. Start writes settings into a fresh folder, resets the world and input,
 * starts a scene and steps once. Touch injects one touch, reads state in that same frame, then
 * steps. Dispose restores the statics the tests change: input, the touch block, two-player mode
 * and level speed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InputDevicesTests : IDisposable
	{
		public void Dispose()
		{
			Input.Reset();
			RDInput.touchBlocked = false;
			GC.twoPlayerMode = false;
			scnGame.levelSpeed = 1f;
		}

		static string Start(string scene, string settings = "{}", bool blankLevel = true)
		{
			string dir = Path.Combine(Path.GetTempPath(), "input-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), settings);
			Persistence.Load();
			scnGame.levelSpeed = 1f;
			EngineWorld.Reset();
			Input.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
			// A blank LevelBase replaces the scene's level, so touches are read without a loaded
			// level unless the caller asks for the real one.
			if (blankLevel && scnBase.instance is scnGame game)
			{
				game.currentLevel = new LevelBase();
			}
			// One frame lets the scene finish starting before any input arrives.
			EngineWorld.Step();
			// Returned so a caller can write files next to the settings.
			return dir;
		}

		static bool Touch(TouchPhase phase, Func<bool> read)
		{
			// (300, 200) is on the left of the screen; the two-player test puts a second finger at
			// x = 1600.
			Input.Touch(new Vector2(300f, 200f), phase);
			// Read before stepping, because a press is reported only in the frame its touch began.
			bool result = read();
			EngineWorld.Step();
			return result;
		}

		[Fact]
		public void ATouchInAGamePressesPlayerOneOnceAndReleasesWhenItEnds()
		{
			Start("scnGame");
			Assert.True(Touch(TouchPhase.Began, () => RDInput.p1Press && !RDInput.p1Release));
			// After one frame, the same touch no longer counts as a new press.
			Assert.False(RDInput.p1Press);
			Assert.True(Touch(TouchPhase.Ended, () => RDInput.p1Release));
			Assert.Equal(0, Input.touchCount);
			Assert.Equal("scnGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		// In two-player mode each half of the screen is its player's: the game keeps the finger that touched it.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ATouchOnABeatsSeventhBeatIsJudgedAHit(bool twoPlayers)
		{
			string level = Path.Combine(Path.GetTempPath(), "input-tests-" + Guid.NewGuid().ToString("N") + ".rdlevel");
			string row = "{ \"type\": \"MakeRow\", \"bar\": 1, \"beat\": 1, \"row\": ROW, \"rowType\": \"Classic\", \"player\": \"PLAYER\", \"character\": \"Samurai\", \"rooms\": [0] }";
			string beat = "{ \"type\": \"AddClassicBeat\", \"bar\": 2, \"beat\": 1, \"row\": ROW, \"tick\": 0.5 }";
			// Two classic rows, P1 on row 0 and P2 on row 1, each get one beat at bar 2 under a
			// 120 BPM song.
			File.WriteAllText(level, "{ \"settings\": { \"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": [" + row.Replace("ROW", "0").Replace("PLAYER", "P1") + ", " + row.Replace("ROW", "1").Replace("PLAYER", "P2") + "], \"events\": ["
				+ "{ \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"none.wav\", \"offset\": 0}, \"bpm\": 120 }, " + beat.Replace("ROW", "0") + ", " + beat.Replace("ROW", "1") + "] }");
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = level;
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				GC.twoPlayerMode = twoPlayers;
				Start("scnGame", blankLevel: false);
				// Steps until the level has started and visualPos reaches 5.5. The loop is capped
				// at 600 frames so a level that never starts cannot hang it.
				for (int i = 0; i < 600 && (!scnGame.instance.started || scnGame.instance.conductor.visualPos < 5.5); i++)
				{
					EngineWorld.Step();
				}
				// The right-half finger goes down first, so each row is judged against its own
				// player's finger.
				if (twoPlayers)
				{
					Input.Touch(new Vector2(1600f, 200f), TouchPhase.Began);
				}
				Touch(TouchPhase.Began, () => true);
				if (twoPlayers)
				{
					Input.Touch(new Vector2(1600f, 200f), TouchPhase.Ended);
				}
				Touch(TouchPhase.Ended, () => true);
			}
			finally
			{
				Console.SetOut(console);
				// Reset here because Dispose does not restore the load source.
				scnGame.levelToLoadSource = LevelSource.InternalPath;
			}
			Assert.Contains("[Log] Row 0 bar 2 beat 1: Hit Perfect, offset +17 ms", log.ToString());
			Assert.Contains("[Log] Row 1 bar 2 beat 1: Hit Perfect, offset +17 ms", log.ToString());
		}

		[Theory]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void PausingOrATouchBlockStopsTouchesInAGame(bool paused, bool touchBlocked)
		{
			Start("scnGame");
			scnGame.instance.paused = paused;
			RDInput.touchBlocked = touchBlocked;
			// Either a pause or the touch block alone is enough to suppress the press.
			Assert.False(Touch(TouchPhase.Began, () => RDInput.anyPlayerPress));
		}

		[Theory]
		[InlineData(0, 1, true, false)]
		[InlineData(1, 0, false, true)]
		[InlineData(-1, -1, false, false)]
		public void InTwoPlayerModeEachPlayerHasTheFingerTheGameStored(int leftFinger, int rightFinger, bool p1, bool p2)
		{
			Start("scnGame");
			scnGame.instance.leftFinger = leftFinger;
			scnGame.instance.rightFinger = rightFinger;
			GC.twoPlayerMode = true;
			// The one injected touch matches whichever side stored finger 0. Left 0 gives a P1
			// press, right 0 gives a P2 press, and -1 on both gives neither. p1IsPressed follows
			// whether any left finger is stored.
			Assert.True(Touch(TouchPhase.Began, () => RDInput.p1Press == p1 && RDInput.p2Press == p2 && RDInput.p1IsPressed == (leftFinger != -1)));
		}

		[Fact]
		public void EachPushOfTheStickMovesTheDesktopSelectionOnce()
		{
			Start("scnIanDesktop", "{\"ianDesktopLogin\": true}");
			// Two stick names make both the left and right stick axes read.
			Input.joystickNames = new[] { "Joy-Con (L)", "Joy-Con (R)" };
			EngineWorld.Step();
			Transform selected = ((scnIanDesktop)scnBase.instance).currentProgramSelected;
			// Each step sets one axis for a frame and gives the expected x of the selection. A
			// push moves it once; holding, or reversing straight across, does not. A value of
			// 0.005 counts as centred, and the right stick moves it too.
			var steps = new (string stick, float axis, float x)[] { ("L", -1f, -40f), ("L", 1f, -40f), ("L", 0.005f, -40f), ("L", 1f, 0f), ("L", 1f, 0f), ("R", 0.5f, 40f) };
			foreach (var step in steps)
			{
				Input.axes["JoyCon" + step.stick + "HorizontalWin"] = step.axis;
				EngineWorld.Step();
				Assert.Equal(step.x, selected.localPosition.x, 3);
			}
		}

		[Fact]
		public void ThePresenceFollowsTheSceneAndTheLevelAndIsClearedOnQuit()
		{
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				// The level is written into the folder Start returns; its file name without
				// extension is expected as the state text.
				string level = Path.Combine(Start("scnMenu"), "My Song.rdlevel");
				File.WriteAllText(level, "{\"settings\": {\"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0]}, \"rows\": [], \"events\": []}");
				if (UnityEngine.Object.FindObjectOfType<RDRichPresence>() == null)
				{
					new GameObject("RichPresence").AddComponent<RDRichPresence>();
				}
				EngineWorld.RunFor(0.2f);
				scnBase.GoToLevel(level);
				EngineWorld.RunFor(0.2f);
				EngineWorld.Quit();
			}
			finally
			{
				Console.SetOut(console);
			}
			// Keeps only the activity lines and trims the carriage return that a Windows line
			// ending leaves.
			string[] lines = Array.ConvertAll(Array.FindAll(log.ToString().Split('\n'), l => l.Contains("Discord activity")), l => l.TrimEnd('\r'));
			Assert.Equal(new[]
			{
				"[Log] Discord activity: state \"\", details \"discord.scnMenu\"",
				"[Log] Discord activity: state \"My Song\", details \"discord.scnGame\"",
				"[Log] Discord activity cleared"
			}, lines);
		}
	}
}
