/*
 * Tests for judging player input on rows: classic, oneshot and free-time beats, holds, margins,
 * hidden rows, two players, a CPU and autoplay, heart explosions, stutters and level methods. Each
 * test writes a level file built by Level, Row and Beat, starts the game scene on it through
 * Start, which also routes the console into a StringWriter, and drives time with RunTo and Key.
 * Results then takes the judgement lines out of that log so the test can compare them in order.
 * Dispose puts back the console and the static modes, since Start changes them for each run.
 */
using System;
using System.IO;
using System.Linq;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RowsTests : IDisposable
	{
		// Bars are 4 s long (120 BPM, 8 crotchets); a classic beat added on a bar's first beat with tick 0.5 is hit 1.5 s later.
		static string Level(string rows, params string[] events) => "{ \"settings\": { \"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": [" + rows + "], \"events\": ["
			+ "{ \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"none.wav\", \"offset\": 0}, \"bpm\": 120 }"
			+ string.Concat(events.Select(e => ", " + e)) + "] }";

		static string Row(int row, string player) => $"{{ \"type\": \"MakeRow\", \"bar\": 1, \"beat\": 1, \"row\": {row}, \"rowType\": \"Classic\", \"player\": \"{player}\", \"character\": \"Samurai\", \"rooms\": [0], \"pulseSound\": \"Shaker\" }}";

		/// <summary>
		/// Invariant formatting keeps hold values such as 2 or 0.5 written with a dot, whatever the
		/// machine's culture.
		/// </summary>
		static string Beat(int bar, int row = 0, float hold = 0f) => FormattableString.Invariant($"{{ \"type\": \"AddClassicBeat\", \"bar\": {bar}, \"beat\": 1, \"row\": {row}, \"tick\": 0.5, \"hold\": {hold} }}");

		/// <summary>
		/// For example, bar 2 gives 1 × 4 + 1.5 = 5.5 s.
		/// </summary>
		static double HitTime(int bar) => (bar - 1) * 4.0 + 1.5;

		/// <summary>
		/// Keeps the real console so Dispose can restore it after Start redirects it.
		/// </summary>
		static readonly TextWriter console = Console.Out;

		public void Dispose()
		{
			// Without this, later tests and the test runner would keep writing into a finished
			// test's log.
			Console.SetOut(console);
			GC.twoPlayerMode = false;
			DebugSettings.instance.Auto = false;
			scnGame.levelToLoadSource = LevelSource.InternalPath;
			scnGame.levelSpeed = 1f;
		}

		static StringWriter Start(string level)
		{
			// Resets the statics first, as Start is static and a previous test may have left
			// two-player mode, autoplay or a different speed on.
			new RowsTests().Dispose();
			string dir = Path.Combine(Path.GetTempPath(), "rows-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			// The level is written to disk and loaded from there as an external path, so these
			// tests also go through the level file loader.
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), level);
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			var log = new StringWriter();
			// The log is redirected before the scene starts so lines written during loading are
			// captured too.
			Console.SetOut(log);
			Persistence.Load();
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnGame");
			return log;
		}

		static void RunTo(double songTime)
		{
			// Steps until the scene exists, has started and its visual song position reaches
			// songTime; the 3600-step cap ends the loop if that never happens.
			for (int i = 0; i < 3600 && (scnGame.instance == null || !scnGame.instance.started || scnGame.instance.conductor.visualPos < songTime); i++)
			{
				EngineWorld.Step();
			}
		}

		/// <summary>
		/// The key changes only after the target time is reached and counts on the following step,
		/// so logged offsets run a little past the requested time: asking for HitTime(3) − 0.15
		/// logs −133 ms.
		/// </summary>
		static void Key(KeyCode key, bool down, double songTime)
		{
			RunTo(songTime);
			if (down)
			{
				Input.Press(key);
			}
			else
			{
				Input.Release(key);
			}
			EngineWorld.Step();
		}

		/// <summary>
		/// Keeps "[Log] " lines starting with the prefix that mention a bar or a player change (or
		/// every heart line), cuts them at " (" and drops the 6 characters of "[Log] ". For example
		/// "[Log] Row 0 bar 2 beat 1: Hit Perfect, offset +17 ms (…" becomes "Row 0 bar 2 beat 1:
		/// Hit Perfect, offset +17 ms".
		/// </summary>
		static string[] Results(StringWriter log, string prefix = "Row ") =>
			log.ToString().Split('\n').Where(l => l.StartsWith("[Log] " + prefix) && (l.Contains(" bar ") || l.Contains("played by") || prefix == "Heart ")).Select(l => (l.Contains(" (") ? l.Substring(0, l.IndexOf(" (")) : l).Substring(6).Trim()).ToArray();

		[Fact]
		public void AClassicBeatIsHitOnItsSeventhBeatJudgedEarlyOrLateAndMissedOrLetGoAsAMistake()
		{
			// Beats at bars 5 and 6 have holds: the bar 5 press is released 1.05 s later and holds
			// to the end, the bar 6 one after 0.5 s and is released early.
			StringWriter log = Start(Level(Row(0, "P1"), Beat(2), Beat(3), Beat(4), Beat(5, hold: 2), Beat(6, hold: 2)));
			Key(KeyCode.Space, true, HitTime(2) - 0.01);
			Key(KeyCode.Space, false, HitTime(2) + 0.1);
			Key(KeyCode.Space, true, HitTime(3) - 0.15);
			Key(KeyCode.Space, false, HitTime(3));
			Key(KeyCode.Space, true, HitTime(5));
			Key(KeyCode.Space, false, HitTime(5) + 1.05);
			Key(KeyCode.Space, true, HitTime(6));
			Key(KeyCode.Space, false, HitTime(6) + 0.5);
			RunTo(24);

			Assert.Equal(new[]
			{
				"Row 0 bar 2 beat 1: Hit Perfect, offset +17 ms",
				"Row 0 bar 3 beat 1: Miss SlightlyEarly, offset -133 ms",
				"Row 0 bar 4 beat 1: Miss, not pressed",
				"Row 0 bar 5 beat 1: Hit Perfect, offset +17 ms",
				"Row 0 bar 5 beat 1: held to its end",
				"Row 0 bar 6 beat 1: Hit Perfect, offset +17 ms",
				"Row 0 bar 6 beat 1: Miss, released early",
			}, Results(log));
			// Three mistakes: the early press at bar 3, the unpressed bar 4 and the early release
			// at bar 6; the early press misses without the beat counting as hit.
			Assert.Equal(3f, scnGame.instance.mistakesManager.mistakes);
			Assert.Equal(3, scnGame.instance.rows[0].ent.rowMisses);
			// No beats are left pending after the last one is judged.
			Assert.Empty(scnGame.instance.beats);
		}

		[Theory]
		[InlineData(0f, OffsetType.Perfect)]
		[InlineData(0.08f, OffsetType.Perfect)]
		[InlineData(-0.08f, OffsetType.Perfect)]
		[InlineData(0.081f, OffsetType.SlightlyLate)]
		[InlineData(-0.2f, OffsetType.SlightlyEarly)]
		[InlineData(0.201f, OffsetType.VeryLate)]
		[InlineData(-0.4f, OffsetType.VeryEarly)]
		public void APressIsJudgedByTheHitMarginThenTheBarelyMargin(float offset, OffsetType expected)
		{
			// Offsets up to ±0.08 s are Perfect; beyond the hit margin they are Slightly early or
			// late, and past the larger barely margin (somewhere between 0.2 and 0.4 early, just
			// over 0.2 late) Very early or late.
			Assert.Equal(expected, scrPlayerbox.GetOffsetType(offset, GC.GAME_MARGIN_HIT));
		}

		[Fact]
		public void APressFarFromEveryBeatJudgesNothingAndOnePressTakesOnlyTheNearestBeat()
		{
			// The second beat, at bar 2 beat 2, falls 0.5 s after the first, at 6.0 s.
			StringWriter log = Start(Level(Row(0, "P1"), Beat(2), "{ \"type\": \"AddClassicBeat\", \"bar\": 2, \"beat\": 2, \"row\": 0, \"tick\": 0.5 }"));
			// A press 0.45 s before the first beat is too far from any beat to be judged and logs
			// nothing.
			Key(KeyCode.Space, true, HitTime(2) - 0.45);
			Key(KeyCode.Space, false, HitTime(2) - 0.3);
			// A press 0.2 s after the first beat goes to that nearer beat only, as a very late
			// miss, and the beat 0.3 s later is left unpressed.
			Key(KeyCode.Space, true, HitTime(2) + 0.2);
			Key(KeyCode.Space, false, HitTime(2) + 0.3);
			RunTo(8);
			Assert.Equal(new[] { "Row 0 bar 2 beat 1: Miss VeryLate, offset +217 ms", "Row 0 bar 2 beat 2: Miss, not pressed" }, Results(log));
		}

		// SetUpFlashMarginFeedback flashes "Early" and "Late" on early and late misses, and "Late" then the seventh-beat text on unpressed beats.
		[Fact]
		public void LateAndEarlyPressesRunTheirEntriesAndAnUnpressedBeatRunsTheCompleteMissOnes()
		{
			// The method call at bar 1 beat 2 sets the feedback up before the first beat comes.
			StringWriter log = Start(Level(Row(0, "P1"), "{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"SetUpFlashMarginFeedback(0, 1.0, false)\" }", Beat(2), Beat(3), Beat(4), Beat(5)));
			var texts = new string[4];
			Key(KeyCode.Space, true, HitTime(2) + 0.15);
			Key(KeyCode.Space, false, HitTime(2) + 0.2);
			// Each flash text is read right after the press or miss that set it, before the next
			// one can replace it.
			texts[0] = RDClass.Vfx.flashText[0].text;
			Key(KeyCode.Space, true, HitTime(3) - 0.15);
			Key(KeyCode.Space, false, HitTime(3));
			texts[1] = RDClass.Vfx.flashText[0].text;
			// An unpressed beat is only judged some time after its hit time, so the text is read
			// 0.45 s later.
			RunTo(HitTime(4) + 0.45);
			texts[2] = RDClass.Vfx.flashText[0].text;
			RunTo(HitTime(5) + 0.45);
			texts[3] = RDClass.Vfx.flashText[0].text;
			Assert.Equal(new[]
			{
				"Row 0 bar 2 beat 1: Miss SlightlyLate, offset +167 ms",
				"Row 0 bar 3 beat 1: Miss SlightlyEarly, offset -133 ms",
				"Row 0 bar 4 beat 1: Miss, not pressed",
				"Row 0 bar 5 beat 1: Miss, not pressed",
			}, Results(log));
			Assert.Equal(new[] { "Late", "Early", "Late", "Hit on the 7th beat" }, texts);
		}

		[Fact]
		public void BeatsOnAHiddenRowAreStillJudged()
		{
			// Adds hideAtStart before the rooms key of the row's JSON, so the row starts hidden.
			StringWriter log = Start(Level(Row(0, "P1").Replace("\"rooms\"", "\"hideAtStart\": true, \"rooms\""), Beat(2), Beat(3)));
			Key(KeyCode.Space, true, HitTime(2));
			Key(KeyCode.Space, false, HitTime(2) + 0.1);
			RunTo(12);
			Assert.Equal(new[] { "Row 0 bar 2 beat 1: Hit Perfect, offset +17 ms", "Row 0 bar 3 beat 1: Miss, not pressed" }, Results(log));
			Assert.False(scnGame.instance.rows[0].ent.character.visible);
		}

		[Fact]
		public void OneshotsWithLoopsFreezeBurnAndSkipshotsAreHitAfterTheirCuesAndSetRowXsSkipsPulses()
		{
			// Row 1 is a oneshot row; its cues are logged at the hit beat, i.e. the cue beat plus
			// the tick of 1, a loop every interval of 2 beats and the freezeshot's 0.5 delay: bar
			// 2 beats 6 and 8, bar 3 beat 4.5 and 7, and bar 4 beat 2.
			StringWriter log = Start(Level(Row(0, "P1") + ", " + Row(1, "P1").Replace("Classic", "Oneshot"),
				"{ \"type\": \"AddOneshotBeat\", \"bar\": 2, \"beat\": 5, \"row\": 1, \"tick\": 1, \"loops\": 1, \"interval\": 2 }",
				"{ \"type\": \"AddOneshotBeat\", \"bar\": 3, \"beat\": 3, \"row\": 1, \"tick\": 1, \"interval\": 2, \"freezeBurnMode\": \"Freezeshot\", \"delay\": 0.5 }",
				"{ \"type\": \"AddOneshotBeat\", \"bar\": 3, \"beat\": 6, \"row\": 1, \"tick\": 1, \"interval\": 2, \"freezeBurnMode\": \"Burnshot\" }",
				"{ \"type\": \"AddOneshotBeat\", \"bar\": 4, \"beat\": 1, \"row\": 1, \"tick\": 1, \"skipshot\": true }",
				"{ \"type\": \"SetRowXs\", \"bar\": 4, \"beat\": 1, \"row\": 0, \"pattern\": \"-x-x--\" }",
				Beat(4)));
			// Autoplay hits every beat at zero offset, so no keys are needed in this test.
			DebugSettings.instance.Auto = true;
			RunTo(15);
			Assert.Equal(new[]
			{
				"Row 1 oneshot bar 2 beat 6: Hit Perfect, offset 0 ms",
				"Row 1 oneshot bar 2 beat 8: Hit Perfect, offset 0 ms",
				"Row 1 freezeshot bar 3 beat 4.5: Hit Perfect, offset 0 ms",
				"Row 1 burnshot bar 3 beat 7: Hit Perfect, offset 0 ms",
				"Row 1 oneshot bar 4 beat 2: Hit Perfect, offset 0 ms",
				"Row 0 bar 4 beat 1",
			}, Results(log));
			Assert.Contains("[Log] Skipshot on Row1 for 1 s", log.ToString());
			// The pattern "-x-x--" skips pulses 2 and 4 of row 0's six beat boxes.
			Assert.Equal(new[] { false, true, false, true, false, false }, scnGame.instance.rows[0].beatboxes.Select(b => b.skipped));
		}

		[Fact]
		public void AFreeTimeBeatHasThreeTimesTheMarginAndItsHoldMustLast()
		{
			// In bar 2, beat 3 is 5.0 s and beat 7 is 7.0 s, and pulse 6 leaves each beat one
			// pulse from its hit.
			StringWriter log = Start(Level(Row(0, "P1"),
				"{ \"type\": \"AddFreeTimeBeat\", \"bar\": 2, \"beat\": 3, \"row\": 0, \"pulse\": 6 }",
				"{ \"type\": \"AddFreeTimeBeat\", \"bar\": 2, \"beat\": 7, \"row\": 0, \"pulse\": 6, \"hold\": 1 }"));
			// Pressed at 5.2 s, logged +217 ms: still Perfect here, as three times the 0.08 s hit
			// margin is 0.24 s.
			Key(KeyCode.Space, true, 5.2);
			Key(KeyCode.Space, false, 5.3);
			// The second beat has a hold of 1; letting go after 0.2 s counts as released early.
			Key(KeyCode.Space, true, 7);
			Key(KeyCode.Space, false, 7.2);
			RunTo(8);
			Assert.Equal(new[]
			{
				"Row 0 free-time bar 2 pulse 7: Hit Perfect, offset +217 ms",
				"Row 0 free-time bar 2 pulse 7: Hit Perfect, offset +17 ms",
				"Row 0 free-time bar 2 pulse 7: Miss, released early",
			}, Results(log));
		}

		[Theory]
		[InlineData("Increment", "Row 0 free-time bar 2 pulse 7: Hit Perfect, offset +17 ms")]
		[InlineData("Remove", "")]
		public void PulseFreeTimeBeatEventsStepAFreeTimeBeatToItsSeventhPulseUnlessARemovalComesFirst(string secondAction, string expected)
		{
			// The beat starts on pulse 0 at 4.0 s; at 4.5 s it is either stepped by one pulse or
			// removed, and at 5.0 s a custom pulse of 6 puts it one pulse from its hit.
			StringWriter log = Start(Level(Row(0, "P1"),
				"{ \"type\": \"AddFreeTimeBeat\", \"bar\": 2, \"beat\": 1, \"row\": 0, \"pulse\": 0 }",
				$"{{ \"type\": \"PulseFreeTimeBeat\", \"bar\": 2, \"beat\": 2, \"row\": 0, \"action\": \"{secondAction}\" }}",
				"{ \"type\": \"PulseFreeTimeBeat\", \"bar\": 2, \"beat\": 3, \"row\": 0, \"action\": \"Custom\", \"customPulse\": 6 }"));
			// With Increment the press at 5 s hits it at +17 ms; with Remove there is no beat
			// left, so the press logs nothing and the joined result is empty.
			Key(KeyCode.Space, true, 5);
			Key(KeyCode.Space, false, 5.1);
			RunTo(7);
			Assert.Equal(expected, string.Join("|", Results(log)));
		}

		[Fact]
		public void TwoPlayersPlayTheirOwnRowsThenACpuAndAutoplayHitEveryBeat()
		{
			// Row 0 belongs to P1 and row 1 to P2; from bar 3 the event gives row 1 to the CPU and
			// leaves row 0 as it is.
			StringWriter log = Start(Level(Row(0, "P1") + ", " + Row(1, "P2"), Beat(2, 0), Beat(2, 1), Beat(3, 0), Beat(3, 1), Beat(4, 0), Beat(4, 1),
				"{ \"type\": \"ChangePlayersRows\", \"bar\": 3, \"beat\": 1, \"playerMode\": \"OneOrTwoPlayers\", \"players\": [\"NoChange\", \"CPU\"] }"));
			GC.twoPlayerMode = true;
			// Return is pressed for row 1, the P2 row, in two-player mode; it hits that row's beat
			// and leaves the P1 row's beat unpressed.
			Key(KeyCode.Return, true, HitTime(2));
			Key(KeyCode.Return, false, HitTime(2) + 0.1);
			RunTo(12);
			// Autoplay turns on before bar 4 (13.5 s), so both rows hit that bar, while the CPU
			// already hit row 1's bar 3.
			DebugSettings.instance.Auto = true;
			RunTo(16);
			Assert.Equal(new[]
			{
				"Row 1 bar 2 beat 1: Hit Perfect, offset +17 ms",
				"Row 0 bar 2 beat 1: Miss, not pressed",
				"Row 1 is played by CPU",
				"Row 1 bar 3 beat 1: Hit Perfect, offset 0 ms",
				"Row 0 bar 3 beat 1: Miss, not pressed",
				"Row 0 bar 4 beat 1: Hit Perfect, offset 0 ms",
				"Row 1 bar 4 beat 1: Hit Perfect, offset 0 ms",
			}, Results(log));
			// P1 has the two unpressed beats of bars 2 and 3; P2 has none.
			Assert.Equal((2f, 0f), (scnGame.instance.mistakesManager.mistakesP1, scnGame.instance.mistakesManager.mistakesP2));
		}

		[Theory]
		[InlineData("GatherAndCeil", 1f, "Heart of row 0 explodes at 6.000 s: 2 miss(es), volume 0.3")]
		[InlineData("Instant", 1f, "Heart of row 0 explodes at 5.900 s: 1 miss(es), volume 0.3|Heart of row 0 explodes at 5.917 s: 1 miss(es), volume 0.3")]
		[InlineData("Disabled", 1f, "")]
		public void MissesExplodeTheHeartByTheLevelsIntervalAndTheRankComesFromTheMistakes(string interval, float beats, string explosions)
		{
			// Two beats 0.02 beats apart at bar 2 both go unpressed; the interval setting decides
			// whether their misses explode the heart once or twice.
			StringWriter log = Start(Level(Row(0, "P1"), Beat(2),
				"{ \"type\": \"AddClassicBeat\", \"bar\": 2, \"beat\": 1.02, \"row\": 0, \"tick\": 0.5 }",
				FormattableString.Invariant($"{{ \"type\": \"SetHeartExplodeInterval\", \"bar\": 1, \"beat\": 1, \"intervalType\": \"{interval}\", \"interval\": {beats} }}"),
				"{ \"type\": \"SetHeartExplodeVolume\", \"bar\": 1, \"beat\": 1, \"volume\": 30 }",
				"{ \"type\": \"FinishLevel\", \"bar\": 3, \"beat\": 1 }"));
			RunTo(8.1);
			// GatherAndCeil joins both misses into one explosion at the next whole beat, 6.000 s;
			// Instant explodes for each miss as it comes; Disabled logs nothing.
			Assert.Equal(explosions, string.Join("|", Results(log, "Heart ")));
			// The rank screen shows A+ in all three cases.
			Assert.Equal("A+", scnGame.instance.rankscreen.rankText.text);
		}

		// A stutter shows again the frames of its source beats from its own beat, loops times, unless cancelled first.
		[Fact]
		public void AStutterShowsTheFramesOfItsSourceBeatsAgainUntilItsLoopsEndOrItIsCancelled()
		{
			// Bar 2 beat 5 is 6.0 s: a 1 s (2-beat) stutter of bar 2's first beat, from 4.0 s,
			// looped twice; bar 3 beat 5 is 10.0 s: a 0.5 s stutter looped four times, cancelled
			// at 10.5 s.
			Start(Level(Row(0, "P1"),
				"{ \"type\": \"Stutter\", \"bar\": 2, \"beat\": 5, \"rooms\": [0], \"action\": \"Add\", \"sourceBeat\": 1, \"length\": 2, \"loops\": 2 }",
				"{ \"type\": \"Stutter\", \"bar\": 3, \"beat\": 5, \"rooms\": [0], \"action\": \"Add\", \"sourceBeat\": 1, \"length\": 1, \"loops\": 4 }",
				"{ \"type\": \"Stutter\", \"bar\": 3, \"beat\": 6, \"rooms\": [0], \"action\": \"Cancel\" }"));
			RunTo(5.9);
			scrStutter stutter = scnGame.instance.rooms[0].stutter;
			// NaN shows no stutter is playing before the first starts.
			Assert.True(double.IsNaN(stutter.shownTime));
			RunTo(7.4);
			// 7.4 s is 1.4 s in, 0.4 s into the second loop, so the frames shown are from about
			// 4.4 s.
			Assert.InRange(stutter.shownTime, 4.35, 4.41);
			RunTo(10.4);
			// 10.4 s is 0.4 s into the second stutter, showing frames from about 8.0 + 0.4 = 8.4
			// s.
			Assert.InRange(stutter.shownTime, 8.35, 8.41);
			RunTo(10.6);
			// The cancel at 10.5 s ends the stutter before its loops are done.
			Assert.True(double.IsNaN(stutter.shownTime));
		}

		// Level methods from CallCustomMethod: the heart's sprite, mistakes and infection, a pulse ball's bend, the skip label's place.
		[Fact]
		public void LevelMethodsChangeTheHeartBendAPulseBallAndPlaceTheSkipLabel()
		{
			// Each call is placed on bar 1 at a beat of 0.5 s, so they run at 0.5, 1.0, 1.5, 2.0
			// and 2.5 s.
			static string Call(int beat, string method) => $"{{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": {beat}, \"methodName\": \"{method}\" }}";
			Start(Level(Row(0, "P1"), Call(2, "level.SetHeartCrackedLeft(0)"), Call(3, "level.SetHeartMistakes(0, 2.0)"), Call(4, "level.InfectHeart(0, false)"),
				Call(5, "level.TweenRowPulseBend(0, 2, 0.5, 2.0, \\\"Linear\\\")"), Call(6, "level.SetSkippableLabelAnchorCustom(\\\"LowerRight\\\", -10.0, 8.0)")));
			RunTo(0.2);
			// The heart is read at 0.2 s, after the row exists but before any call has run.
			scrHeart heart = scnGame.instance.rows[0].ent.heart;
			RunTo(0.6);
			Assert.Equal("Heart_Left", heart.sprite.CurrentSprite.name);
			RunTo(1.1);
			Assert.Equal(("Heart", 2f, false), (heart.sprite.CurrentSprite.name, heart.misses, heart.infected));
			RunTo(1.6);
			Assert.True(heart.infected);
			scrBeatbox ball = scnGame.instance.rows[0].beatboxes[2];
			RunTo(2.5);
			// The bend tween starts at 2.0 s; at 2.5 s it is partway, and by 3.1 s it has ended at
			// bend 0.5 with scale y 1.5.
			Assert.InRange(ball.transform.localScale.x, 1.2f, 1.3f);
			RunTo(3.1);
			Assert.Equal((0.5f, 1.5f), (ball.bend, ball.transform.localScale.y));
			Text label = scnGame.instance.rankscreen.skippableLabel;
			// LowerRight sets both the text alignment and an anchor at the bottom-right corner,
			// (1, 0), with the given offset.
			Assert.Equal((TextAnchor.LowerRight, new Vector2(1f, 0f), new Vector2(-10f, 8f)), (label.alignment, label.rectTransform.anchorMin, label.rectTransform.anchoredPosition));
		}
	}
}
