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
		}

		static string Start(string scene, string settings = "{}")
		{
			string dir = Path.Combine(Path.GetTempPath(), "input-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), settings);
			Persistence.Load();
			EngineWorld.Reset();
			Input.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
			if (scnBase.instance is scnGame game)
			{
				game.currentLevel = new LevelBase();
			}
			EngineWorld.Step();
			return dir;
		}

		static bool Touch(TouchPhase phase, Func<bool> read)
		{
			Input.Touch(new Vector2(300f, 200f), phase);
			bool result = read();
			EngineWorld.Step();
			return result;
		}

		[Fact]
		public void ATouchInAGamePressesPlayerOneOnceAndReleasesWhenItEnds()
		{
			Start("scnGame");
			Assert.True(Touch(TouchPhase.Began, () => RDInput.p1Press && !RDInput.p1Release));
			Assert.False(RDInput.p1Press);
			Assert.True(Touch(TouchPhase.Ended, () => RDInput.p1Release));
			Assert.Equal(0, Input.touchCount);
			Assert.Equal("scnGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		[Theory]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void PausingOrATouchBlockStopsTouchesInAGame(bool paused, bool touchBlocked)
		{
			Start("scnGame");
			scnGame.instance.paused = paused;
			RDInput.touchBlocked = touchBlocked;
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
			Assert.True(Touch(TouchPhase.Began, () => RDInput.p1Press == p1 && RDInput.p2Press == p2 && RDInput.p1IsPressed == (leftFinger != -1)));
		}

		[Fact]
		public void EachPushOfTheStickMovesTheDesktopSelectionOnce()
		{
			Start("scnIanDesktop", "{\"ianDesktopLogin\": true}");
			Input.joystickNames = new[] { "Joy-Con (L)", "Joy-Con (R)" };
			EngineWorld.Step();
			Transform selected = ((scnIanDesktop)scnBase.instance).currentProgramSelected;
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
