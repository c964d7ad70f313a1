/*
 * Plays whole levels through the game's scenes without a window and checks bar timing, tags,
 * conditionals, sound scheduling, loading errors and the rank screen. Each test starts with
 * Folder, which resets shared statics and moves the process into a fresh temporary folder. It then
 * either writes a level file and boots a scene with Boot, or calls Play to hand scnGame a
 * RecordingLevel built from events in code. RecordingLevel logs bar starts and custom-method
 * calls, and Log captures console output so messages can be checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RDLevelEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class RecordingLevel : LevelBase
	{
		/// <summary>
		/// One entry per bar start, e.g. (2, 4.8) when bar 2 begins 4.8 s in; the tests round the
		/// time to 3 decimals before comparing.
		/// </summary>
		public readonly List<(int bar, double time)> bars = new List<(int, double)>();
		/// <summary>
		/// Only CallCustomMethod events land here, so tag actions, sounds and tempo events of other
		/// types never appear in the expected lists.
		/// </summary>
		public readonly List<(int bar, float beat)> runs = new List<(int, float)>();

		public RecordingLevel(RDLevelData data) : base(data)
		{
		}

		public override void actions() => bars.Add((conductor.barNumberUpdateOnBar, conductor.visualPos));

		public override void LevelEventWasRun(LevelEvent_Base levelEvent)
		{
			// currentBeat plus one matches the 1-based beats events are placed on, so a call at
			// beat 4 records 4f; rounding to 3 decimals lets the asserts compare floats exactly.
			if (levelEvent is LevelEvent_CallCustomMethod)
				runs.Add((conductor.barNumberUpdateOnBar, (float)Math.Round(conductor.currentBeat + 1f, 3)));
		}
	}

	public class PlayLevelTests : IDisposable
	{
		/// <summary>
		/// Condition 1 holds while i0 is 1, so once the beat-3 call raises i0 to 1 the i1++ call at
		/// bar 2 beat 2 runs; the i2++ call keyed to -2 is expected not to run, giving the (1, 1,
		/// 0) the first test checks.
		/// </summary>
		const string Level = """
			{
				"settings": { "version": 65, "rankLowerBounds": [0, 20, 15, 10, 5, 0] },
				"rows": [],
				"events": [
					{ "type": "PlaySong", "bar": 1, "beat": 1, "song": {"filename": "song.wav", "offset": 250}, "bpm": 120 },
					{ "type": "CallCustomMethod", "bar": 1, "beat": 3, "methodName": "i0++" },
					{ "type": "SetCrotchetsPerBar", "bar": 2, "beat": 1, "crotchetsPerBar": 4 },
					{ "type": "CallCustomMethod", "bar": 2, "beat": 2, "methodName": "i1++", "conditionals": [1] },
					{ "type": "CallCustomMethod", "bar": 2, "beat": 3, "methodName": "i2++", "conditionals": [-2] },
					{ "type": "FinishLevel", "bar": 3, "beat": 1 }
				],
				"conditionals": [ { "type": "Custom", "id": 1, "tag": "1", "expression": "i0 = 1" } ]
			}
			""";

		// A silent 8-bit mono WAV at 1000 samples a second.
		internal static void WriteWav(string path, float seconds)
		{
			// One byte per sample at 1000 a second, so 2 s gives n = 2000 data bytes; the cast
			// drops any fraction.
			int n = (int)(seconds * 1000);
			var wav = new List<byte>();
			wav.AddRange(Encoding.ASCII.GetBytes("RIFF"));
			wav.AddRange(BitConverter.GetBytes(36 + n));
			wav.AddRange(Encoding.ASCII.GetBytes("WAVEfmt "));
			wav.AddRange(BitConverter.GetBytes(16));
			wav.AddRange(new byte[] { 1, 0, 1, 0 });
			wav.AddRange(BitConverter.GetBytes(1000));
			wav.AddRange(BitConverter.GetBytes(1000));
			wav.AddRange(new byte[] { 1, 0, 8, 0 });
			wav.AddRange(Encoding.ASCII.GetBytes("data"));
			wav.AddRange(BitConverter.GetBytes(n));
			// 128 is the midpoint of unsigned 8-bit PCM, so every sample is silent.
			wav.AddRange(Enumerable.Repeat((byte)128, n));
			File.WriteAllBytes(path, wav.ToArray());
		}

		// The scenes keep some choices in statics: the speed, the level select to go back to, a loading error.
		public void Dispose()
		{
			scnGame.levelSpeed = 1f;
			scnBase.currentLevelSelect = null;
			scnCLS.errorLoadingLevel = false;
		}

		static string Folder()
		{
			new PlayLevelTests().Dispose();
			string dir = Path.Combine(Path.GetTempPath(), "play-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), "{\"didCalibration\": true}");
			// The working directory is process-wide, so the rest of the test, including Boot's
			// Persistence.Load, runs inside this new folder.
			Directory.SetCurrentDirectory(dir);
			return dir;
		}

		static void Boot(string scene)
		{
			Persistence.Load();
			EngineWorld.Reset();
			// Each built GameObject goes to the public static method of Player.SceneSetup with the
			// same name; GetMethod returns null when there is none and ?. then skips the call.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
		}

		internal static string Log(Action run)
		{
			// Console.Out is restored in finally, so a throwing run still leaves the console as it
			// was; the returned text keeps its [Log], [Warning] and [Error] prefixes for Contains
			// checks.
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				run();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		// Plays events built in code, in a folder holding a 10 s song.wav.
		static RecordingLevel Play(float seconds, List<Conditional> conditionals, params LevelEvent_Base[] events)
		{
			// Goes straight to scnGame; the level.rdlevel path is never written, only the song
			// beside it.
			string dir = Folder();
			WriteWav(Path.Combine(dir, "song.wav"), 10f);
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			Boot("scnGame");
			var data = new RDLevelData();
			data.settings.rankLowerBounds = new float[] { 0, 20, 15, 10, 5, 0 };
			data.levelEvents.AddRange(events);
			data.conditionals = conditionals;
			// Both RDLevelData.current and the scene's current level are set before any time
			// passes, so the events given here are the ones played and recorded.
			RDLevelData.current = data;
			var level = new RecordingLevel(data);
			scnGame.instance.currentLevel = level;
			EngineWorld.RunFor(seconds);
			return level;
		}

		static RecordingLevel Play(float seconds, params LevelEvent_Base[] events) => Play(seconds, new List<Conditional>(), events);

		/// <summary>
		/// Every counted call runs "i0++", so a test checks only its bar and beat in runs; the
		/// trailing numbers are condition ids.
		/// </summary>
		static LevelEvent_CallCustomMethod Count(int bar, float beat, string tag = null, params int[] conditionals) =>
			new LevelEvent_CallCustomMethod { bar = bar, beat = beat, methodName = "i0++", tag = tag, conditionals = conditionals.ToList() };

		[Fact]
		public void TheLevelGivenOnTheCommandLinePlaysThroughTheTitleToItsRankScreen()
		{
			string dir = Folder();
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), Level);
			WriteWav(Path.Combine(dir, "song.wav"), 2f);
			Boot("scnLogo");
			UrlProtocolHandler.argument = Path.Combine(dir, "level.rdlevel");
			Input.Press(KeyCode.Space);
			string log = Log(() => EngineWorld.RunFor(8f));

			Assert.Equal("scnGame", SceneManager.GetActiveScene().name);
			scnGame game = scnGame.instance;
			Assert.Equal(2f, game.conductor.currentSong.clip.length);
			Assert.Equal((1, 1, 0), (game.currentLevel.i0, game.currentLevel.i1, game.currentLevel.i2));
			// Trace lines begin with the 12 characters "[Log] Event ", and the text up to the
			// first comma names the event and where it ran; the i2++ call at bar 2 beat 3 is
			// absent from the list.
			Assert.Equal(new[] { "PlaySong (bar 1 beat 1) at bar 1 beat 1", "CallCustomMethod (bar 1 beat 3) at bar 1 beat 3", "CallCustomMethod (bar 2 beat 2) at bar 2 beat 2", "FinishLevel (bar 3 beat 1) at bar 3 beat 1" },
				log.Split('\n').Where(l => l.StartsWith("[Log] Event ")).Select(l => l.Substring(12, l.IndexOf(',') - 12)));
			Assert.True(game.rankscreen.gameObject.activeSelf);
			Assert.Equal("S+", game.rankscreen.rankText.text);
		}

		[Fact]
		public void BarsFollowBpmChangesAndCrotchetsPerBar()
		{
			RecordingLevel level = Play(12f,
				new LevelEvent_SetBeatsPerMinute { bar = 2, beat = 5, beatsPerMinute = 120 },
				new LevelEvent_SetCrotchetsPerBar { bar = 3, beat = 1, crotchetsPerBar = 4 },
				Count(3, 4));
			// With no PlaySong the expected times fit 0.6 s crotchets, 8 a bar: bar 2 at 8 × 0.6 =
			// 4.8, bar 3 at 4.8 + 4 × 0.6 + 4 × 0.5 = 9.2 after the beat-5 switch to 120 BPM, and
			// bar 4 at 9.2 + 4 × 0.5 = 11.2 once bars hold 4 crotchets.
			Assert.Equal(new[] { (1, 0.0), (2, 4.8), (3, 9.2), (4, 11.2) }, level.bars.Select(b => (b.bar, Math.Round(b.time, 3))));
			Assert.Equal(new[] { (3, 4f) }, level.runs);
		}

		[Fact]
		public void TheSongsOffsetFallsOnThePlaySongsBeat()
		{
			var playSong = new LevelEvent_PlaySong { bar = 1, beat = 3, beatsPerMinute = 120, song = new SoundDataStruct("song.wav", offset: 500) };
			Play(4f, playSong);
			scrConductor conductor = scrConductor.instance;
			// Song time must equal 0.5 + visualPos − 1.0, so the 0.5 s offset lines up with
			// visualPos 1.0, which is beat 3 at 120 BPM (2 × 0.5 s), and the song keeps pace after
			// that.
			Assert.Equal(0.5 + conductor.visualPos - 1.0, conductor.currentSong.time, 3);
			Assert.Equal(10f, conductor.currentSong.clip.length);
		}

		static LevelEvent_PlaySound Sound(int bar, float beat, string tag = null) =>
			new LevelEvent_PlaySound { bar = bar, beat = beat, sound = new SoundDataStruct("song.wav"), isCustom = true, tag = tag };

		/// <summary>
		/// Scheduled starts of the "song" clip relative to the DSP time of song time 0;
		/// AudioSource.played is shared, so the sound tests clear it first.
		/// </summary>
		static double[] SoundTimes() => AudioSource.played.Where(s => s.clip?.name == "song").Select(s => Math.Round(s.scheduledTime - scrConductor.instance.DspTime(0), 3)).ToArray();

		[Fact]
		public void ASoundOnABarsLastBeatPlaysInThatBarThoughTheNextBarIsPrepared()
		{
			AudioSource.played.Clear();
			Play(6f, Sound(1, 7), Sound(1, 8), Sound(1, 8.5f), Sound(2, 1));
			// At 0.6 s crotchets beat 7 is 3.6 s, beat 8 is 4.2 s, beat 8.5 is 4.5 s and bar 2 is
			// 4.8 s, so sounds on the last beat keep bar 1's timing.
			Assert.Equal(new[] { 3.6, 4.2, 4.5, 4.8 }, SoundTimes());
		}

		[Fact]
		public void BeatActionsFollowATempoSetBeforeTheirBeat()
		{
			RecordingLevel level = Play(10f, new LevelEvent_CallCustomMethod { bar = 1, beat = 2, methodName = "SetBPM(50.0)" }, Count(1, 4), Count(2, 1));
			// The SetBPM call records itself at beat 2; 1.2 s crotchets then put beat 4 at 0.6 + 2
			// × 1.2 = 3.0 s and bar 2 at 0.6 + 7 × 1.2 = 9.0 s, inside the 10 s run.
			Assert.Equal(new[] { (1, 2f), (1, 4f), (2, 1f) }, level.runs);
		}

		[Fact]
		public void ATempoSetOnABarsLastCrotchetMovesTheNextBar()
		{
			RecordingLevel level = Play(7f, new LevelEvent_CallCustomMethod { bar = 1, beat = 8, methodName = "SetBPM(50.0)" });
			// Seven 0.6 s crotchets reach beat 8 at 4.2 s, and that crotchet lasts 1.2 s at 50
			// BPM, so bar 2 begins at 5.4 s.
			Assert.Equal(new[] { (1, 0.0), (2, 5.4) }, level.bars.Select(b => (b.bar, Math.Round(b.time, 3))));
		}

		[Fact]
		public void TaggedEventsRunOnlyFromTheirTagKeepingTheirSpacing()
		{
			RecordingLevel level = Play(13f,
				Count(1, 3, "t"), Count(1, 5, "t"), Count(2, 2),
				new LevelEvent_TagAction { bar = 3, beat = 2, action = TagAction.Run, tagName = "t" });
			// Tagged calls skip their own places; when the tag runs at bar 3 beat 2 the first runs
			// at once and the second 2 beats later, at beat 4, while the untagged call keeps bar 2
			// beat 2.
			Assert.Equal(new[] { (2, 2f), (3, 2f), (3, 4f) }, level.runs);
		}

		[Fact]
		public void ATaggedSoundPlaysOnlyFromItsTagAtOnce()
		{
			AudioSource.played.Clear();
			Play(7f, Sound(1, 3, "t"), new LevelEvent_TagAction { bar = 2, beat = 2, action = TagAction.Run, tagName = "t" });
			Assert.Equal(new[] { 5.4 }, SoundTimes());
		}

		[Fact]
		public void AnEventWithAConditionalRunsOnlyWhenItHolds()
		{
			var conditionals = new List<Conditional> { new Conditional_Custom(1) { expression = "i0 = 1" }, new Conditional_TimesExecuted(2) { maxTimes = 1 } };
			RecordingLevel level = Play(12f, conditionals,
				Count(1, 2), Count(2, 1, null, 1), Count(2, 2, null, 1), Count(2, 3, null, -2), Count(2, 4, "again", 2),
				new LevelEvent_TagAction { bar = 3, beat = 1, action = TagAction.Run, tagName = "again" },
				new LevelEvent_TagAction { bar = 3, beat = 3, action = TagAction.Run, tagName = "again" });
			// i0 is 1 after bar 1 beat 2, so the bar 2 beat 1 call passes condition 1 and lifts i0
			// to 2, which fails the beat-2 call; the -2 call runs; the tagged call under condition
			// 2 (maxTimes 1) runs when the tag fires at bar 3 beat 1 but not again at beat 3.
			Assert.Equal(new[] { (1, 2f), (2, 1f), (2, 3f), (3, 1f) }, level.runs);
		}

		[Fact]
		public void AMissingSongIsWarnedAndTheLevelStillEnds()
		{
			string dir = Folder();
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), Level);
			// No song.wav is written here; scnCLS is booted inside Log so the missing-clip warning
			// is captured.
			scnCLS.urlProtocolArg = Path.Combine(dir, "level.rdlevel");
			string log = Log(() =>
			{
				Boot("scnCLS");
				EngineWorld.RunFor(7f);
			});
			Assert.Contains("[Warning] Key for prepared AudioClip song.wav exists, but value is null", log);
			Assert.Null(scnGame.instance.conductor.currentSong.clip);
			Assert.Equal("S+", scnGame.instance.rankscreen.rankText.text);
		}

		// An old level without rank bounds, using the values the editor's dropdowns and the game's lookups name.
		[Fact]
		public void ALevelUsingTheNamedDataValuesLoadsAndItsEventsRun()
		{
			string dir = Folder();
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), "{\"didCalibration\": true, \"narration\": true}");
			WriteWav(Path.Combine(dir, "song.wav"), 10f);
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), """
				{
					"settings": { "version": 41 },
					"rows": [
						{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 0, "rowType": "Classic", "player": "CPU", "character": "Samurai", "rooms": [0] },
						{ "type": "MakeRow", "bar": 1, "beat": 1, "row": 1, "rowType": "Oneshot", "player": "CPU", "character": "Boy", "rooms": [0] }
					],
					"events": [
						{ "type": "PlaySong", "bar": 1, "beat": 1, "filename": "song.wav", "volume": 84, "bpm": 120 },
						{ "type": "SetCrotchetsPerBar", "bar": 1, "beat": 1, "crotchetsPerBar": 4 },
						{ "type": "SetOneshotWave", "bar": 1, "beat": 2, "row": 1, "waveType": "Spike" },
						{ "type": "WindowResize", "bar": 1, "beat": 2, "y": 0, "scale": [0.5, 0.75], "zoomMode": "Min", "duration": 0 },
						{ "type": "ReadNarration", "bar": 1, "beat": 2, "text": "Read this", "category": "Instruction" },
						{ "type": "FloatingText", "bar": 1, "beat": 2, "text": "Sung", "narrationCategory": "Main", "rooms": [0] },
						{ "type": "TextExplosion", "bar": 1, "beat": 3, "text": "Kaboom", "color": "ff0000", "mode": "OneColor", "direction": "Left", "rooms": [0] },
						{ "type": "NarrateRowInfo", "bar": 1, "beat": 3, "row": 0, "infoType": "Update", "narrateSkipBeats": "On" },
						{ "type": "ShowRooms", "bar": 1, "beat": 3, "rooms": [], "heights": [25, 25, 25, 25] },
						{ "type": "SetGameSound", "bar": 1, "beat": 2, "soundType": "SmallMistake", "filename": "song.wav" },
						{ "type": "SetGameSound", "bar": 2, "beat": 1, "soundType": "SmallMistake", "filename": "" },
						{ "type": "SetCountingSound", "bar": 2, "beat": 1, "row": 0, "voiceSource": "CommaCow", "volume": 60 },
						{ "type": "AddClassicBeat", "bar": 2, "beat": 1, "row": 0, "tick": 0.5 },
						{ "type": "FinishLevel", "bar": 4, "beat": 1 }
					]
				}
				""");
			scnCLS.urlProtocolArg = Path.Combine(dir, "level.rdlevel");
			string log = Log(() =>
			{
				Boot("scnCLS");
				Narration.LoadNarration(false);
				EngineWorld.RunFor(10f);
			});
			scnGame game = scnGame.instance;
			Assert.DoesNotContain("[Exception]", log);
			Assert.Equal(0.5f, game.conductor.currentSong.volume, 3);
			Assert.Equal(WaveType.Spike, game.currentLevel.rows[1].ent.oneshotRowController.waveManager.waveType);
			Assert.Equal(50f, game.windowChoreographer.dancers[0].camZoom, 3);
			Assert.Contains("[Log] Narration: Read this", log);
			Assert.Equal(NarrationCategory.Fallback, game.currentLevel.levelEvents.OfType<LevelEvent_FloatingText>().Single().narrationCategory);
			Assert.Equal(new[] { (Color.red, false) }, game.GetComponentsInChildren<TextMesh>(true).Where(t => t.text == "Kaboom").Select(t => (t.color, t.anchor == TextAnchor.MiddleRight)).Distinct());
			Assert.Contains("[Log] Narration: Row 1, Classic, CPU: Update, 7 beats, no skipped beats", log);
			Assert.Contains("[Warning] Show Rooms event has no rooms to be shown.", log);
			// An empty filename in the second SetGameSound is expected to leave SmallMistake's
			// filename as the sound type's own name.
			Assert.Equal("SmallMistake", RDGameSounds.Get(GameSoundType.SmallMistake).filename);
			Assert.Contains("[Log] Audio: sndCommaCow7", log);
			Assert.True(game.rankscreen.gameObject.activeSelf);
		}

		[Fact]
		public void APathThatIsNotALevelGoesBackToTheLevelSelectWithItsError()
		{
			string dir = Folder();
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), "not a level");
			scnCLS.urlProtocolArg = Path.Combine(dir, "level.rdlevel");
			string log = Log(() =>
			{
				Boot("scnCLS");
				EngineWorld.RunFor(1f);
			});
			// Both errors are logged, scnCLS stays active, and errorLoadingLevel reads false again
			// by the end of the run.
			Assert.Contains("Error loading level from text", log);
			Assert.Contains("[Error] The level could not be loaded", log);
			Assert.Equal("scnCLS", SceneManager.GetActiveScene().name);
			Assert.False(scnCLS.errorLoadingLevel);
		}
	}
}
