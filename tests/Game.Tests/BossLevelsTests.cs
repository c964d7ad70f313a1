/*
 * Plays boss levels in the game scene and checks what they show and log. Play makes a fresh
 * working folder and resets the static state these levels read. It then picks a built-in level or
 * writes JSON level text to disk, and installs a per-frame hook that taps Space at queued song
 * positions. Finally it captures the console while the scene starts and runs. Tests parse the
 * returned log with Lines, and some keep running the same world through PlayLevelTests.Log to
 * collect more output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RDLevelEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BossLevelsTests : IDisposable
	{
		public void Dispose()
		{
			new PlayLevelTests().Dispose();
			// Reset so a later test does not inherit the external or internal load source set by
			// Play.
			scnGame.levelToLoadSource = LevelSource.LevelSelect;
		}

		// Plays a built-in level (or a level file) from the game scene in a fresh folder, pressing Space at the given song times.
		static string Play(string level, float seconds, params double[] presses)
		{
			// PlayLevelTests' teardown runs before any setup, so every call starts from the same
			// state, even when one test calls Play several times.
			new PlayLevelTests().Dispose();
			// A GUID-named temp folder per call keeps saved progress and written level files apart
			// between plays. It becomes the working directory before Persistence.Load reads from
			// it.
			string dir = Path.Combine(Path.GetTempPath(), "boss-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Directory.SetCurrentDirectory(dir);
			// The chained assignment clears both statics, so a checkpoint or two-player flag left
			// by an earlier test cannot change how the level runs.
			Level_Boss2Booth.passedCheckpoint = GC.twoPlayerMode = false;
			// Cleared so that death counts asserted per bar start from zero.
			RDStartup.levelDeathsAtBars.Clear();
			// JSON level text begins with a brace; anything else is taken as a built-in level
			// identifier such as "Boss2Hard".
			if (level.StartsWith("{"))
			{
				File.WriteAllText(scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel"), level);
				scnGame.levelToLoadSource = LevelSource.ExternalPath;
			}
			else
			{
				scnGame.internalIdentifier = level;
				scnGame.levelToLoadSource = LevelSource.InternalPath;
			}
			Persistence.Load();
			EngineWorld.Reset();
			// Each built GameObject is passed to the public static method of Player.SceneSetup
			// that has the same name. The null-conditional call skips objects that have no such
			// method.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			var queue = new Queue<double>(presses);
			// Runs before every engine frame. Space is released first, so each press lasts exactly
			// one frame. It is pressed again only when the conductor exists and its visualPos has
			// reached the head of the queue. Only the head is checked, so presses must be given in
			// ascending order, and at most one is used per frame.
			EngineWorld.beforeUpdate = () =>
			{
				Input.Release(KeyCode.Space);
				if (queue.Count > 0 && scrConductor.instance != null && scrConductor.instance.visualPos >= queue.Peek())
				{
					queue.Dequeue();
					Input.Press(KeyCode.Space);
				}
			};
			return PlayLevelTests.Log(() =>
			{
				EngineWorld.RunStartupMethods("scnGame");
				EngineWorld.RunFor(seconds);
			});
		}

		/// <summary>
		/// Keeps the log lines that start with the prefix and returns the text between the prefix
		/// and the line's first colon. With prefix "[Log] Row 1 ", the line "[Log] Row 1 oneshot
		/// bar 2 beat 2: Hit" yields "oneshot bar 2 beat 2".
		/// </summary>
		static string[] Lines(string log, string start) => log.Split('\n').Where(l => l.StartsWith(start)).Select(l => l.Substring(start.Length, l.IndexOf(':') - start.Length)).ToArray();

		[Fact]
		public void Boss2HardLoopsItsOneshotAtTheScriptsSpeedsWithItsSignsStopsItAtTheKillBeatAndRestartsItOnAChange()
		{
			string log = Play("Boss2Hard", 6.7f, 1.935, 2.323);
			Background club = RDClass.Vfx.backgrounds.Single(b => b.name == "Boss2_Club_Sign/0");
			Background cafe = RDClass.Vfx.backgrounds.Single(b => b.name == "Boss2_Cafe_Sign/0");
			Assert.Equal((1f, 1f), (club.sprite.color.a, cafe.sprite.color.a));
			Assert.Equal(new Color(0.2f, 0.1f, 0f, 0.5f), club.shaderData.additiveColor);
			log += PlayLevelTests.Log(() => EngineWorld.RunFor(8.3f));
			Assert.Equal((0f, 0f), (club.sprite.color.a, cafe.sprite.color.a));
			log += PlayLevelTests.Log(() => EngineWorld.RunFor(24f));
			// A beat may appear in several lines, so each is kept only when the whole log records
			// a hit for it (or, below, a miss). Log order is preserved.
			Assert.Equal(new[] { "oneshot bar 2 beat 2", "oneshot bar 2 beat 3" }, Lines(log, "[Log] Row 1 ").Where(l => log.Contains("Row 1 " + l + ": Hit")));
			Assert.Equal(new[] { "oneshot bar 2 beat 4", "oneshot bar 2 beat 5", "oneshot bar 3 beat 2", "oneshot bar 3 beat 3", "oneshot bar 3 beat 4", "oneshot bar 3 beat 5",
				"oneshot bar 4 beat 2", "oneshot bar 4 beat 3", "oneshot bar 4 beat 4", "oneshot bar 4 beat 5", "freezeshot bar 5 beat 3.5", "freezeshot bar 5 beat 6",
				"freezeshot bar 6 beat 4.5", "freezeshot bar 6 beat 7", "freezeshot bar 7 beat 5.5", "freezeshot bar 8 beat 4", "freezeshot bar 8 beat 6.5", "oneshot bar 9 beat 3", "oneshot bar 24 beat 5" },
				Lines(log, "[Log] Row 1 ").Where(l => log.Contains("Row 1 " + l + ": Miss")));
		}

		/// <summary>
		/// At 240 BPM with two crotchets per bar, one bar lasts 0.5 s. The P1 oneshot row gets
		/// sixteen loops from bar 3 at interval 1.
		/// </summary>
		const string Booth = """
			{
				"settings": { "version": 65, "customClass": "Boss2Booth", "rankLowerBounds": [0, 20, 15, 10, 5, 0] },
				"rows":
				[
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 0, "rowType": "Oneshot", "player": "P1", "character": "Farmer", "rooms": [0] },
					{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 1, "rowType": "Oneshot", "player": "CPU", "character": "Samurai", "rooms": [0] }
				],
				"events":
				[
					{ "type": "SetBeatsPerMinute", "bar": 1, "beat": 1, "beatsPerMinute": 240 },
					{ "type": "SetCrotchetsPerBar", "bar": 1, "beat": 1, "crotchetsPerBar": 2 },
					{ "type": "AddOneshotBeat", "bar": 3, "beat": 1, "row": 0, "tick": 1, "loops": 16, "interval": 1 },
					{ "type": "FinishLevel", "bar": 40, "beat": 1 }
				]
			}
			""";

		[Fact]
		public void Boss2BoothFailsOnTheSixteenthMissAfterLowHealthAndOffersARestart()
		{
			Play(Booth, 2.8f, 1.25);
			scnGame game = scnGame.instance;
			Assert.True(game.hpController.gameObject.activeSelf);
			Assert.Equal(14f / 16f, game.hpController.player1HP.bar.localScale.x);
			string log = PlayLevelTests.Log(() => EngineWorld.RunFor(6.5f));
			Assert.Contains("Boss stage text: Stage 1 - phase 1", log);
			Assert.Contains("Low health entered at 15 misses", log);
			Assert.True(game.frontOfAllOverlay.gameObject.activeSelf);
			Assert.Contains("Level failed at bar 12", log);
			Assert.True(game.currentLevel.failedLevel);
			// Deaths are keyed first by the level class, then by bar number.
			Assert.Equal(1, RDStartup.levelDeathsAtBars[typeof(Level_Boss2Booth)][12]);
			EngineWorld.RunFor(8f);
			Assert.Equal("Press to restart", LEDSign.status);
		}

		[Fact]
		public void Boss2BoothCracksBothHeartsWithNoExplosionOnComingBackFromItsCheckpoint()
		{
			Play(Booth, 0.5f);
			// Set before Restart(true), so the reload runs as a return from the checkpoint.
			Level_Boss2Booth.passedCheckpoint = true;
			string log = PlayLevelTests.Log(() =>
			{
				scnGame.instance.Restart(true);
				EngineWorld.RunFor(1f);
			});
			Assert.Equal((5.5f, 5.5f), (scnGame.instance.rows[0].ent.heart.misses, scnGame.instance.rows[1].ent.heart.misses));
			// No heart log line appears, so neither heart cracked or exploded even though both
			// start at 5.5 misses.
			Assert.DoesNotContain("Heart of row", log);
		}

		[Fact]
		public void PaigesReckoningMovesItsEyesAndFailsOnlyPastItsMistakeAllowance()
		{
			string log = Play("PaigesReckoning", 16f);
			var eyes = UnityEngine.Object.FindObjectsOfType<RDManyEyes>();
			Assert.Equal(2, eyes.Length);
			// Of the two eye groups, the large one is the one placed left of x = 9000.
			RDManyEyes big = eyes.Single(e => e.transform.position.x < 9000f);
			Assert.Equal(120, big.eyes.Length);
			Assert.Equal(60f, big.scrollAmount);
			Assert.Equal(90f, big.scrollAngle);
			Assert.Contains("Boss stage text: Stage 1 - phase 1", log);
			Assert.Contains("Heart of row 0 cracks after 6 misses", log);
			Assert.Contains("Low health entered at 5 misses", log);
			Assert.DoesNotContain("Level failed at bar 14", log);
			Assert.Contains("Level failed at bar 15", log);
			Assert.Equal(Rank.F, Persistence.GetLevelRank(Level.PaigesReckoning));
		}

		[Fact]
		public void SmokinFlashesTheRoomAndStacksACupOnEachHitAndLightsTheCoffeeShopOnTheLongCue()
		{
			Play("Smokin", 1.85f);
			RDCoffeeShop fg = UnityEngine.Object.FindObjectsOfType<RDCoffeeShop>().Single(c => c.transform.position.x == 6000f);
			Assert.Equal(3, fg.lights.spriteId);
			Play("Smokin", 4.5f, 3.75);
			Assert.InRange(scnGame.instance.rooms[0].quadMaterial.GetFloat("_Opacity"), 0.9f, 1f);
			// Each hit of the stack throws the next cup; only a miss ends it.
			Play("Smokin", 6.5f, 3.75, 4.75, 5.75);
			// Each Play rebuilds the world, so the coffee shop is looked up again rather than
			// reusing the destroyed one.
			fg = UnityEngine.Object.FindObjectsOfType<RDCoffeeShop>().Single(c => c.transform.position.x == 6000f);
			Assert.Equal(new[] { true, true, true, false }, fg.cups_8.Take(4).Select(c => c.gameObject.activeSelf));
		}
	}
}
