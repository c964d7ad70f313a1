/*
 * Tests level events built from JSON in memory: custom methods and their evaluator, tag actions,
 * scheduled sounds and spoken cues, clap sounds, narration and on-screen text. PlayRows writes a
 * settings file and two WAV files into a fresh folder, builds a level whose first event plays
 * song.wav at 120 BPM, decodes it, boots the game scene and installs the level, then runs engine
 * time with console output captured. Tests read the level's variables through the level property,
 * scheduled audio through Audio, and configured game sounds through Sound. At 120 BPM a beat is
 * 0.5 s, so beat 3 of bar 1 falls 1 s after beat 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using RDLevelEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextSoundTests : IDisposable
	{
		/// <summary>
		/// Resets level speed and the current level select, and moves the working directory out of
		/// the test's folder.
		/// </summary>
		public void Dispose()
		{
			scnGame.levelSpeed = 1f;
			scnBase.currentLevelSelect = null;
			Directory.SetCurrentDirectory(Path.GetTempPath());
		}

		// Plays the events (JSON, one a line) at 120 BPM in a folder holding song.wav and beep.wav, with narration on; gives the log.
		static string Play(float seconds, params string[] events) => PlayRows(seconds, "", events);

		static string PlayRows(float seconds, string rows, params string[] events)
		{
			string dir = Path.Combine(Path.GetTempPath(), "text-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			// Marks calibration as done and turns narration on; the narration lines asserted later
			// need narration on.
			File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), "{\"didCalibration\": true, \"narration\": true}");
			Directory.SetCurrentDirectory(dir);
			PlayLevelTests.WriteWav(Path.Combine(dir, "song.wav"), 10f);
			PlayLevelTests.WriteWav(Path.Combine(dir, "beep.wav"), 0.1f);
			// The PlaySong event always comes first, and the callers' events follow, joined with
			// commas. Each argument must therefore be one complete JSON object, and rows must be a
			// comma-free list or a single object.
			string text = "{ \"settings\": { \"version\": 65 }, \"rows\": [" + rows + "], \"events\": [ { \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"song.wav\"}, \"bpm\": 120 },\n"
				+ string.Join(",\n", events) + "] }";
			// Calls LevelBase's non-public static DecodeLevelData through reflection, so the test
			// gets the same RDLevelData the game would build from this text.
			var data = (RDLevelData)typeof(LevelBase).GetMethod("DecodeLevelData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { text });
			// The level JSON sets only the version, so rank bounds are filled in on the decoded
			// data.
			data.settings.rankLowerBounds = new float[] { 0, 20, 15, 10, 5, 0 };
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			// Cleared so that Audio only sees sources played in this run.
			AudioSource.played.Clear();
			TextWriter console = Console.Out;
			var log = new StringWriter();
			// Console output is captured from here; the finally block puts the old writer back
			// even if startup throws.
			Console.SetOut(log);
			try
			{
				Persistence.Load();
				Narration.LoadNarration(false);
				EngineWorld.Reset();
				EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
				EngineWorld.RunStartupMethods("scnGame");
				// Installed after scene startup: the scene's currentLevel is replaced by a
				// LevelBase built on this data, so this level's events are the ones that run.
				RDLevelData.current = data;
				scnGame.instance.currentLevel = new LevelBase(data);
				EngineWorld.RunFor(seconds);
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		static LevelBase level => scnGame.instance.currentLevel;

		/// <summary>
		/// Matches a source by its own name or its clip's name and formats it as "time volume pitch
		/// pan mixerGroup". Time is measured from DspTime(0) with invariant formatting. For
		/// example, beep.wav played at bar 1 beat 3 with volume 80, pitch 120 and pan -50 gives "1
		/// 0.8 1.2 -0.5 CustomBeatSound".
		/// </summary>
		static string[] Audio(string name) => AudioSource.played.Where(s => s.name == name || s.clip != null && s.clip.name == name)
			.Select(s => FormattableString.Invariant($"{s.scheduledTime - scrConductor.instance.DspTime(0):0.###} {s.volume:0.##} {s.pitch:0.##} {s.panStereo:0.##} {s.outputAudioMixerGroup?.name}")).ToArray();

		[Fact]
		public void CustomMethodsCallLevelVfxAndRoomMethodsAndSetVariables()
		{
			// Trace: i0 becomes 2, so f0 is 1.5 × (2 + 2) = 6 and backgroundDimming is 6 / 3 = 2.
			// An unknown method and unbalanced brackets each produce a warning, never an exception
			// line.
			string log = Play(3f,
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"i0 = 2\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"f0 = 1.5 * (2 + i0)\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"vfx.backgroundDimming = f0 / 3\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"room[1].SetUsingMask(true)\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 4, \"methodName\": \"level.SetBPM(150.0)\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 4, \"methodName\": \"NoSuchMethod(1)\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 4, \"methodName\": \"a(b(c\" }");
			Assert.Equal((2, 6f), (level.i0, level.f0));
			Assert.Equal(2f, scrVfxControl.instance.backgroundDimming);
			Assert.Equal(1f, scnGame.instance.rooms[1].quadMaterial.GetFloat("_UsingMask"));
			Assert.Equal(150f, scrConductor.instance.bpm);
			Assert.Contains("[Warning] CallCustomMethod: Method NoSuchMethod(1) doesn't exist", log);
			Assert.Contains("[Warning] CallCustomMethod: Method a(b(c doesn't exist", log);
			Assert.DoesNotContain("[Exception]", log.Split('\n').Where(l => l.Contains("CallCustomMethod")));
		}

		[Fact]
		public void TagActionsRunDisableAndEnableTaggedEvents()
		{
			// Later beats see the effect of earlier ones. The tag is disabled at beat 3 and
			// enabled again at beat 5, and beat 6 builds its tag name from i0 with curly brackets;
			// the asserts require i0 to end at 2.
			Play(4f,
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"i0++\", \"tag\": \"t\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 2, \"Action\": \"Run\", \"Tag\": \"t\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 3, \"Action\": \"Disable\", \"Tag\": \"t\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 4, \"Action\": \"Run\", \"Tag\": \"t\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 5, \"Action\": \"Enable\", \"Tag\": \"t\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 6, \"Action\": \"Run\", \"Tag\": \"t{i0}\" }",
				"{ \"type\": \"TagAction\", \"bar\": 1, \"beat\": 7, \"Action\": \"RunAll\", \"Tag\": \"t\" }");
			Assert.Equal(2, level.i0);
		}

		[Theory]
		[InlineData("1+(0.5*2)", 2.0)]
		[InlineData("i1 * 2 - f1", 4.5)]
		[InlineData("Rand(1)", 1.0)]
		[InlineData("Rand(i1 - 2)", 1.0)]
		[InlineData("i1 > 2 And !b1", true)]
		[InlineData("!!b1 Or i1 = 2", false)]
		[InlineData("IIf(b1, 1, 2)", 2)]
		public void TheEvaluatorReplacesVariablesAndComputes(string expression, object expected)
		{
			// A short run is enough to create the level whose variables are set and evaluated.
			Play(0.2f);
			level.i1 = 3;
			level.f1 = 1.5f;
			Assert.Equal(Convert.ToDouble(expected), Convert.ToDouble(level.EvalStringWithVariables(expression)));
		}

		[Fact]
		public void CurlyBracketsAreEvaluatedInText()
		{
			Play(0.2f);
			level.i1 = 3;
			// {i1 + 1} gives 4 and {!b1} gives True, and the text outside the brackets is kept as
			// it is.
			Assert.Equal("a 4 b True", level.EvaluateCurlyBracketsInString("a {i1 + 1} b {!b1}"));
		}

		[Fact]
		public void AnUnknownVariableIsLoggedAndLeavesTheFieldAsItWas()
		{
			// f0 is set to 4; the assignment that names an unknown variable is logged and leaves
			// f0 at 4; then f0-- brings it to 3.
			string log = Play(2f,
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"f0 = 4\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"f0 = notAVariable + 1\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"f0--\" }");
			Assert.Equal(3f, level.f0);
			Assert.Contains("ERROR decoding notAVariable + 1 in custom method f0", log);
		}

		[Fact]
		public void MethodArgumentsAreQuotedOrMarkedStrings()
		{
			// The forms str:t, "t" and "t" with spaces around it must all name the same tag. The
			// count of 1 is what these calls add up to when the tag is disabled from beat 3 to
			// beat 5.
			Play(4f,
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"i0++\", \"tag\": \"t\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 3, \"methodName\": \"DisableTag(str:t)\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 4, \"methodName\": \"RunTag(\\\"t\\\")\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 5, \"methodName\": \"EnableTag( \\\"t\\\" )\" }",
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 6, \"methodName\": \"RunTag(str:t)\" }");
			Assert.Equal(1, level.i0);
		}

		[Fact]
		public void SoundsAndSpokenCuesAreScheduledOnTheirBeatsWithVolumePitchAndPan()
		{
			// Worked times: beat 3 is 1 s. SayGetSetGo at beat 4 (1.5 s) with a tick of 0.5 beat
			// spaces its words 0.25 s apart: 1.5, 1.75, 2. The five-word phrase at beat 2 (0.5 s)
			// with a tick of 0.25 beat spaces them 0.125 s apart: 0.5 to 1. Percent volumes,
			// pitches and pans become fractions, so 80, 120 and -50 become 0.8, 1.2 and -0.5.
			Play(4f,
				"{ \"type\": \"PlaySound\", \"bar\": 1, \"beat\": 3, \"sound\": {\"filename\": \"beep.wav\", \"volume\": 80, \"pitch\": 120, \"pan\": -50}, \"customSoundType\": \"BeatSound\" }",
				"{ \"type\": \"SayReadyGetSetGo\", \"bar\": 1, \"beat\": 4, \"phraseToSay\": \"SayGetSetGo\", \"voiceSource\": \"Nurse\", \"tick\": 0.5, \"volume\": 70 }",
				"{ \"type\": \"SayReadyGetSetGo\", \"bar\": 1, \"beat\": 2, \"phraseToSay\": \"SayReaDyGetSetGoNew\", \"voiceSource\": \"IanCalm\", \"tick\": 0.25 }",
				"{ \"type\": \"SetGameSound\", \"bar\": 1, \"beat\": 2, \"soundType\": \"SmallMistake\", \"filename\": \"beep.wav\", \"volume\": 50, \"pitch\": 90, \"pan\": 20 }",
				"{ \"type\": \"SetClapSounds\", \"bar\": 1, \"beat\": 2, \"rowType\": \"Classic\", \"p1Sound\": {\"filename\": \"ClapHit\", \"volume\": 90}, \"p2Sound\": {\"filename\": \"beep.wav\", \"pan\": 30} }");
			Assert.Equal(new[] { "1 0.8 1.2 -0.5 CustomBeatSound" }, Audio("beep"));
			Assert.Equal(new[] { "1.5 0.7 1 0 RDGSVoice", "1.75 0.7 1 0 RDGSVoice", "2 0.7 1 0 RDGSVoice" },
				new[] { "Get", "Set", "Go" }.SelectMany(w => Audio("sndJyi - RDGS_" + w)));
			Assert.Equal(new[] { "0.5", "0.625", "0.75", "0.875", "1" },
				new[] { "Rea", "Dy", "Get", "Set", "Go" }.SelectMany(w => Audio("sndIanCalm - RDGS_" + w)).Select(a => a.Split(' ')[0]));
			// A sound field left out keeps its default, as in PlayerHit with only a volume of 90
			// given, or HitP2 with only a pan of 30.
			Assert.Equal(("beep.wav", 0.5f, 0.9f, 0.2f), Sound(GameSoundType.SmallMistake));
			Assert.Equal(("ClapHit", 0.9f, 1f, 0f), Sound(GameSoundType.PlayerHit));
			Assert.Equal(("beep.wav", 1f, 1f, 0.3f), Sound(GameSoundType.HitP2));
		}

		[Theory]
		[InlineData("P1", "0.6 0.9 0.3 PlayerOneClapClassic")]
		[InlineData("CPU", "0.4 1.1 -0.2 FeedbackSoundsParent")]
		public void AHitPlaysItsPlayersClapAndRowInfoIsNarrated(string player, string clap)
		{
			// Auto is on only when the row belongs to P1, and the finally block turns it off again
			// so later tests don't inherit it.
			DebugSettings.instance.Auto = player == "P1";
			string log;
			try
			{
				// In the interpolated string, doubled braces write literal braces, so only
				// {player} is substituted.
				log = PlayRows(1.9f, $"{{ \"type\": \"MakeRow\", \"bar\": 1, \"beat\": 1, \"row\": 0, \"rowType\": \"Classic\", \"player\": \"{player}\", \"character\": \"Samurai\", \"rooms\": [0] }}",
					"{ \"type\": \"SetClapSounds\", \"bar\": 1, \"beat\": 1, \"rowType\": \"Classic\", \"p1Sound\": {\"filename\": \"beep.wav\", \"volume\": 60, \"pitch\": 90, \"pan\": 30}, \"cpuSound\": {\"filename\": \"beep.wav\", \"volume\": 40, \"pitch\": 110, \"pan\": -20} }",
					"{ \"type\": \"NarrateRowInfo\", \"bar\": 1, \"beat\": 2, \"row\": 0, \"infoType\": \"Connect\", \"narrateSkipBeats\": \"Custom\", \"customPattern\": \"-x---x\" }",
					"{ \"type\": \"AddClassicBeat\", \"bar\": 1, \"beat\": 1, \"row\": 0, \"tick\": 0.25, \"sound\": null }");
			}
			finally
			{
				DebugSettings.instance.Auto = false;
			}
			string[] played = Audio("beep");
			Assert.Equal(new[] { clap }, played.Select(a => a.Substring(a.IndexOf(' ') + 1)));
			// The hit lands on the seventh of the row's seven beats, six ticks of 0.25 beat after
			// beat 1. At 0.5 s a beat that is 6 × 0.25 × 0.5 = 0.75 s, and the range leaves a
			// little slack.
			Assert.InRange(double.Parse(played[0].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture), 0.75, 0.77);
			// The custom pattern "-x---x" marks positions 2 and 6 as skipped, and the narration
			// counts row 0 as "Row 1".
			Assert.Contains($"Narration: Row 1, Classic, {player}: Connect, 7 beats, skips beats 2 6", log);
		}

		static (string, float, float, float) Sound(GameSoundType type)
		{
			RDGameSoundData sound = RDGameSounds.Get(type);
			// Values are rounded to two places so that the tuple compares equal despite float
			// noise in the stored fractions.
			return (sound.filename, (float)Math.Round(sound.volume, 2), (float)Math.Round(sound.maxPitch, 2), (float)Math.Round(sound.pan, 2));
		}
	
		[Fact]
		public void FloatingTextDialogueStatusSignNarrationAndTextExplosionShowTheirText()
		{
			// Each event starts at beat 2 or beat 3, that is 0.5 s or 1 s, so everything is on
			// screen by the 1.9 s check.
			string log = Play(1.9f,
				"{ \"type\": \"FloatingText\", \"bar\": 1, \"beat\": 2, \"id\": 1, \"text\": \"Hello\\nWorld\", \"rooms\": [0] }",
				"{ \"type\": \"AdvanceText\", \"bar\": 1, \"beat\": 4, \"id\": 1 }",
				"{ \"type\": \"AdvanceText\", \"bar\": 1, \"beat\": 6, \"id\": 1, \"fadeOutDuration\": 0.5 }",
				"{ \"type\": \"ShowDialogue\", \"bar\": 1, \"beat\": 2, \"text\": \"Paige: Hello!\\nIan: Hi.\", \"panelSide\": \"Top\", \"portraitSide\": \"Right\", \"rooms\": [4] }",
				"{ \"type\": \"ShowStatusSign\", \"bar\": 1, \"beat\": 3, \"text\": \"Watch out\", \"duration\": 2 }",
				"{ \"type\": \"ReadNarration\", \"bar\": 1, \"beat\": 2, \"text\": \"Row {i0}\" }",
				"{ \"type\": \"TextExplosion\", \"bar\": 1, \"beat\": 3, \"text\": \"Boom\", \"rooms\": [0] }");
			LyricsGame lyrics = scrVfxControl.instance.allLyrics[1];
			RDInk ink = scrGameManager.instance.inkDialogue;
			LEDSign sign = scnGame.instance.statusText;
			Assert.Equal(("Hello", "Paige", "Hello!", RDInk.PanelSide.Top, RDInk.PortraitSide.Right, "Watch out"),
				(lyrics.textDisplay.text, ink.speakerText.text, ink.dialogueText.text, ink.panelSide, ink.portraitSide, sign.text.text));
			// Every TextMesh under the container is counted, including inactive ones, because the
			// true argument is passed.
			Assert.Equal(20, scrGameManager.instance.parentContainer.GetComponentsInChildren<TextMesh>(true).Count(t => t.text == "Boom"));
			Assert.Contains("[Log] Narration: Row 0", log);
			// The two later waits bring engine time to 2.5 s and then 3.0 s. By the second one the
			// status sign is empty, and after the final 1.2 s the floating text has faded and the
			// dialogue has ended.
			EngineWorld.RunFor(0.6f);
			Assert.Equal(("World", "Ian", "Hi.", "Watch out"), (lyrics.textDisplay.text, ink.speakerText.text, ink.dialogueText.text, sign.text.text));
			EngineWorld.RunFor(0.5f);
			Assert.Equal("", sign.text.text);
			EngineWorld.RunFor(1.2f);
			Assert.Equal(("", 0f, false, ""), (lyrics.textDisplay.text, lyrics.textDisplay.color.a, ink.isPlaying, ink.dialogueText.text));
		}

		// "[[ink:this]]" plays the dialogue written after it in the event; SetDialogueAnchor moves the panel.
		[Fact]
		public void InlineInkPlaysTheEventsOwnDialogueAtTheAnchorSet()
		{
			// The anchor is set at beat 2, one beat before the dialogue at beat 3, so the panel
			// opens at y = 40.
			Play(0.1f,
				"{ \"type\": \"CallCustomMethod\", \"bar\": 1, \"beat\": 2, \"methodName\": \"level.SetDialogueAnchor(40.0)\" }",
				"{ \"type\": \"ShowDialogue\", \"bar\": 1, \"beat\": 3, \"text\": \"[[ink:this]]\\nPaige: Written inline.\\nIan: Bye.\", \"panelSide\": \"Top\", \"rooms\": [4] }");
			RDInk ink = scrGameManager.instance.ink;
			string log = PlayLevelTests.Log(() => EngineWorld.RunFor(1.5f));
			Assert.Equal(("Paige", "Written inline.", RDInk.PanelSide.Top, 40f), (ink.speakerText.text, ink.dialogueText.text, ink.panelSide, ink.transform.localPosition.y));
			Assert.Contains("Dialogue (Top panel, portrait Left): Paige: Written inline.", log);
			log = PlayLevelTests.Log(() => EngineWorld.RunFor(4f));
			// Removing "\r" lets the two-line check pass whichever line endings the log uses.
			Assert.Contains("Dialogue (Top panel, portrait Left): Ian: Bye.\n[Log] Dialogue ended", log.Replace("\r", ""));
		}
	}
}
