/*
 * Plays built-in story levels in the game scene and checks their dialogue knots, hit judgements,
 * credits, kaleidoscope, boss HP, room textures and tagged events. Each test starts a level
 * through Play, which makes a fresh working folder, picks the level by internal identifier, resets
 * the engine world, queues Space presses by song time and steps to a target song time while
 * capturing the log. Run carries on the same level without restarting and captures only the new
 * output, so a test can check state at two points in order. Knots pulls the dialogue knot names
 * out of a captured log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StoryLevelsTests : IDisposable
	{
		/// <summary>
		/// Resets the shared statics that Play changes, so the next test loads from the level
		/// select with two-player mode off. The PlayLevelTests cleanup runs first.
		/// </summary>
		public void Dispose()
		{
			new PlayLevelTests().Dispose();
			scnGame.levelToLoadSource = LevelSource.LevelSelect;
			GC.twoPlayerMode = false;
		}

		// Plays a built-in level from the game scene in a fresh folder up to a song time, pressing Space at the given song times (a
		// negative time presses, a positive one releases).
		static string Play(string level, double song, params double[] presses)
		{
			// Each call works in a new GUID-named folder, so files written relative to the working
			// directory don't carry over from one test to the next.
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "story-tests-" + Guid.NewGuid().ToString("N"))).FullName);
			scnGame.internalIdentifier = level;
			scnGame.levelToLoadSource = LevelSource.InternalPath;
			Persistence.Load();
			EngineWorld.Reset();
			// For each built scene object, looks up a Player.SceneSetup method named after it and
			// calls it with the object. The null-conditional call skips objects that have no such
			// method.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			// The queue is consumed in order. Only its head is checked, so the times must ascend
			// by absolute value.
			var queue = new Queue<double>(presses);
			EngineWorld.beforeUpdate = () =>
			{
				// At most one entry is used per step, and nothing fires until a conductor exists.
				// For example, -15.0 then 15.05 presses Space once visualPos reaches 15.0 and
				// releases it at 15.05.
				if (queue.Count > 0 && scrConductor.instance != null && scrConductor.instance.visualPos >= Math.Abs(queue.Peek()))
				{
					if (queue.Dequeue() < 0)
						Input.Press(KeyCode.Space);
					else
						Input.Release(KeyCode.Space);
				}
			};
			return PlayLevelTests.Log(() =>
			{
				// Startup runs inside Log, so messages printed while the scene starts are part of
				// the returned text.
				EngineWorld.RunStartupMethods("scnGame");
				Until(song);
			});
		}

		static void Until(double song)
		{
			// Also stops when the conductor disappears, so a level that leaves the game scene ends
			// the wait instead of stepping forever.
			while (scrConductor.instance != null && scrConductor.instance.visualPos < song)
				EngineWorld.Step();
		}

		static string Run(double song) => PlayLevelTests.Log(() => Until(song));

		/// <summary>
		/// Keeps only lines that start with the 20-character prefix "[Log] Dialogue knot " and cuts
		/// that prefix off. Trim removes a trailing "\r", so "[Log] Dialogue knot expoTwoPlayer1\r"
		/// becomes "expoTwoPlayer1".
		/// </summary>
		static string[] Knots(string log) => log.Split('\n').Where(l => l.StartsWith("[Log] Dialogue knot ")).Select(l => l.Substring(20).Trim()).ToArray();

		[Fact]
		public void Tutorial1TalksThroughItsBarsAndAnswersHitsOnTheSeventhBeatWithTheNextLine()
		{
			// Taps Space at 15.0 s and 20.455 s, each released about 0.05 s later; the asserts tie
			// these taps to the perfect hits on bars 3 and 4.
			string log = Play("Tutorial_1", 20.9, -15.0, 15.05, -20.455, 20.5);
			scnGame game = scnGame.instance;
			Assert.Equal(new[] { "expoTwoPlayer0", "expoTwoPlayer0NoInput", "expoTwoPlayer1", "expoTwoPlayer01Nurse", "expoTwoPlayer1Perfect", "expoTwoPlayer2" }, Knots(log));
			Assert.Contains("Row 1 bar 3 beat 1: Hit Perfect", log);
			Assert.Contains("Row 1 bar 4 beat 1: Hit Perfect", log);
			Assert.Equal("e2ba1c".HexToColor(), game.rooms[0].camera.backgroundColor);
			Assert.Equal("Again.", game.ink.dialogueText.text);
			// From bar 5 the row is P2's: with no hit there, its beat loops and the bar is held.
			log = Run(37.9);
			Assert.Equal(5, scrConductor.instance.barNumber);
			Assert.DoesNotContain("Row 1 deleted", log);
		}

		[Fact]
		public void Tutorial1ProlongsTheBarForHelpOnAnEarlyPress()
		{
			// A press at 14.867 s, a little before the 15.0 s press that counts as perfect above,
			// is judged slightly early. The conductor's play style then becomes Prolong.
			string log = Play("Tutorial_1", 15.9, -14.867, 14.9);
			Assert.Contains("Row 1 bar 3 beat 1: Miss SlightlyEarly", log);
			Assert.Equal("expoTwoPlayer1Miss", Knots(log).Last());
			Assert.Equal(PlayStyleChange.Prolong, scrConductor.instance.playStyle);
		}

		[Fact]
		public void OpeningCredsAddsItsHalftimeBeatsToTheBarItPreparesShowsTheCreditsAndEndsOnTheLevelSelect()
		{
			// No presses are queued, so the beats on bars 5 and 13 are logged as misses.
			string log = Play("OpeningCreds", 55);
			Assert.Equal("sndShaker", scnGame.instance.rows[1].rowSound);
			Assert.Contains("Row 1 bar 5 beat 1: Miss", log);
			Assert.Contains("Row 1 bar 13 beat 1: Miss", log);
			Assert.Contains("from 34.468 s)", log);
			Assert.DoesNotContain("from 31.915 s)", log);
			RDCreditsNames credits = UnityEngine.Object.FindObjectsOfType<RDCreditsNames>().Single();
			Assert.Equal(new[] { false, false, false, true, false }, new[] { credits.winston, credits.hafiz, credits.giacomo, credits.ashley, credits.alberto }.Select(n => n.activeSelf));
			// Runs to 104.7 s and then two more seconds of engine time. This gives the level time
			// to delete its row and leave scnGame, which the last assert checks.
			log = Run(104.7) + PlayLevelTests.Log(() => EngineWorld.RunFor(2f));
			Assert.Contains("Row 1 deleted", log);
			Assert.Contains("Mistakes saved: 33", log);
			Assert.NotEqual("scnGame", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void SvtColoursAndTurnsItsKaleidoscopeSetsTheWaveAndPlaysItsInterlude()
		{
			string log = Play("SVT", 20.9, -10.8, 10.85);
			RDRoom room = scnGame.instance.rooms[0];
			Assert.Contains("Row 0 oneshot bar 3 beat 3: Hit Perfect", log);
			Assert.Equal(1.5f, scnGame.instance.rows[0].ent.oneshotRowController.waveHeightMultiplier);
			Assert.Equal(new Color(1f, 0f, 0f, 1f), room.kaleidoscope.colorA);
			Assert.NotEqual(Quaternion.identity, room.kaleidoscope.kaleidoCam.transform.rotation);
			log = Run(58.9);
			Assert.Equal(Quaternion.identity, room.kaleidoscope.kaleidoCam.transform.rotation);
			Assert.Equal(new[] { "Interlude" }, Knots(log));
			Assert.Equal("Take a breath.", scnGame.instance.ink.dialogueText.text);
		}

		[Fact]
		public void TrailerShowsTheBossHpForItsBarsSwapsRoomOnesTextureAndTogglesTwoPlayers()
		{
			// Four press-and-release pairs, two seconds apart, starting at 46.5 s.
			string log = Play("Trailer", 52.9, -46.5, 46.55, -48.5, 48.55, -50.5, 50.55, -52.5, 52.55);
			scnGame game = scnGame.instance;
			Assert.Contains("Two-player mode on", log);
			Assert.Contains("Two-player mode off", log);
			Assert.False(GC.twoPlayerMode);
			Assert.True(game.hpController.bossHP.gameObject.activeInHierarchy);
			Assert.Equal(0.5f, game.hpController.bossHP.bar.localScale.x);
			RDRoom room1 = game.rooms[1];
			// The old texture is kept here so the asserts can show that room 1 got a new texture,
			// one shared by its camera and its quad material.
			RenderTexture old = room1.renderTexture;
			Run(66.9);
			Assert.False(game.hpController.bossHP.gameObject.activeSelf);
			Assert.NotSame(old, room1.renderTexture);
			Assert.Same(room1.renderTexture, room1.camera.targetTexture);
			Assert.Same(room1.renderTexture, room1.quadMaterial.mainTexture);
		}

		[Fact]
		public void Montage2RunsItsTaggedEventsOnAHeldHitAndACatchInfectsAllAndFailsPastItsMisses()
		{
			// The first press is held from 4.75 s to 5.1 s; the second is a short tap at 10.75 s.
			string log = Play("Montage2", 11.9, -4.75, 5.1, -10.75, 10.8);
			scnGame game = scnGame.instance;
			Assert.Contains("Event CallCustomMethod (bar 60 beat 1) at bar 60 beat 4", log);
			Assert.Contains("Event CallCustomMethod (bar 191 beat 1) at bar 191 beat 4", log);
			Assert.Equal("caught", scrVfxControl.instance.allLyrics[27].textDisplay.text);
			Assert.All(game.rows, r => Assert.True(r.ent.heart.infected));
			ColeMidi midi = UnityEngine.Object.FindObjectsOfType<ColeMidi>().Single();
			Assert.Equal(new Vector3(3176f, -248f, 0f), midi.transform.localPosition);
			Assert.DoesNotContain("Event CallCustomMethod (bar 1 beat 1)", log);
			// The bar 1 tagged event hasn't run by 11.9 s; carrying on to 16.9 s shows it running
			// at bar 193.
			log = Run(16.9);
			Assert.Contains("Event CallCustomMethod (bar 1 beat 1) at bar 193", log);
		}

		// The level panel in a demo-levels scene (no level select in it) starts the chosen level from its Start option.
		[Fact]
		public void TheDemoLevelsSceneStartsTheLevelItsPanelChose()
		{
			// Sets up the same way as Play, but boots scnLevelSelect and picks no level.
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "story-tests-" + Guid.NewGuid().ToString("N"))).FullName);
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnLevelSelect");
			EngineWorld.RunFor(1f);
			HeartMonitor monitor = UnityEngine.Object.FindObjectOfType<HeartMonitor>();
			// Clearing levelSelect and giving the monitor a scnDemoLevels component makes it act
			// as it would in a demo-levels scene.
			monitor.levelSelect = null;
			monitor.demoLevels = new GameObject("scnDemoLevels").AddComponent<scnDemoLevels>();
			// One engine step passes between press and release, so the panel sees a single Space
			// press.
			Input.Press(KeyCode.Space);
			EngineWorld.Step();
			Input.Release(KeyCode.Space);
			EngineWorld.RunFor(0.5f);
			Assert.Equal(("scnGame", LevelSource.InternalPath, "InsomniacHard"), (SceneManager.GetActiveScene().name, scnGame.levelToLoadSource, scnGame.internalIdentifier));
		}
	}
}
