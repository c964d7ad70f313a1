/*
 * Decodes level text with LevelBase's private decoder and checks the resulting RDLevelData, its
 * encoding back to text, its error reporting and the migration of old keys. ExampleText reads the
 * example level under examples/level. Load reaches the decoder through reflection, and LoadLogged
 * also captures what decoding writes to the console. Event<T> picks the single event of one type,
 * so every level used here must hold exactly one event of each type it looks up.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using RDLevelEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelFileTests
	{
		/// <summary>
		/// CallerFilePath supplies this source file's path at compile time, and the example is
		/// found two folders above it. The test therefore needs the source tree at the path where
		/// it was built.
		/// </summary>
		static string ExampleText([CallerFilePath] string here = "") => File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "..", "examples", "level", "level.rdlevel"));

		// LevelBase.DecodeLevelData is private; its caller, InstantiateLevelClass, goes on to build the level in a scene.
		static RDLevelData Load(string text) => (RDLevelData)typeof(LevelBase).GetMethod("DecodeLevelData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { text });

		/// <summary>
		/// The console is swapped for a StringWriter and restored in finally, even if decoding
		/// throws; the log is read before the restore.
		/// </summary>
		static (RDLevelData data, string log) LoadLogged(string text)
		{
			var log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				return (Load(text), log.ToString());
			}
			finally
			{
				Console.SetOut(console);
			}
		}

		/// <summary>
		/// Single throws when the type is missing or appears more than once.
		/// </summary>
		static T Event<T>(RDLevelData data) where T : LevelEvent_Base => data.levelEvents.OfType<T>().Single();

		[Fact]
		public void LoadsTheExampleLevelWithEveryValueInPlace()
		{
			RDLevelData data = Load(ExampleText());

			// decodingFailed is static, so it is checked straight after this load.
			Assert.False(RDLevelData.decodingFailed);
			Assert.Equal(65, data.settings.version);
			Assert.Equal(new[] { "noPopHitstrips" }, data.settings.mods);
			Assert.Equal(FirstBeatBehavior.RunEventsOnPrebar, data.settings.firstBeatBehavior);
			Assert.Equal(10f, data.settings.rankLowerBounds[3]);
			Assert.Equal("Perfect!", data.settings.rankDescription[5]);

			LevelEvent_MakeRow robot = data.rows[1];
			Assert.Equal((Character.Custom, "Robot", true, 0, 5, Character.Paige), (robot.character, robot.customCharacterName, robot.mimicsRow, robot.rowToMimic, robot.length, robot.cpuMarker));
			Assert.Equal((120, 10), (robot.pulseSound.pitch, robot.pulseSound.offset));
			Assert.Equal((true, 80, -20), (data.rows[0].muteBeats, data.rows[0].pulseSound.volume, data.rows[0].pulseSound.pan));
			Assert.Equal("lamp", data.sprites[0].spriteId);
			Assert.Equal(new[] { 2 }, data.sprites[0].rooms);
			Assert.Equal(2 + 1 + 20, data.levelEvents.Count);

			var song = Event<LevelEvent_PlaySong>(data);
			Assert.Equal(("song.ogg", 80, 110, 250, 150f), (song.song.filename, song.song.volume, song.song.pitch, song.song.offset, song.beatsPerMinute));
			var classic = Event<LevelEvent_AddClassicBeat>(data);
			Assert.Equal((0.25f, 50, 2f), (classic.swing, classic.sound.Value.volume, classic.conditionalDuration));
			Assert.Equal(new[] { 0, -2 }, classic.conditionals);
			var moveRow = Event<LevelEvent_MoveRow>(data);
			Assert.Equal(("i1+5", "40", 0.25f, "OutSine"), (moveRow.rowPosition.Value.x.exp, moveRow.rowPosition.Value.y.exp, moveRow.pivot, moveRow.ease.ToString()));
			Assert.Null(moveRow.accelerationDuration);
			Assert.Equal("Say \"hi\"\nthen go", Event<LevelEvent_TextExplosion>(data).text);
			var comment = Event<LevelEvent_Comment>(data);
			Assert.Equal((Tab.Actions, 5), (comment.tab, comment.color.palette));
			var flash = Event<LevelEvent_CustomFlash>(data);
			// The alpha, 128 of 255, is compared to 4 decimals because it is held as a float
			// fraction.
			Assert.Equal(128f / 255f, flash.startColor.Value.alpha.Value, 4);
			// Optional values absent from the file stay null instead of taking a default.
			Assert.Null(flash.endColor);
			var move = Event<LevelEvent_Move>(data);
			Assert.Equal(("lamp", "i1*2", true, false), (move.target, move.angle.Value.exp, move.pivot.Value.xUsed, move.pivot.Value.yUsed));
			Assert.Null(move.scale);
			var hideRow = Event<LevelEvent_HideRow>(data);
			Assert.Equal((RowVisibilityMode.OnlyCharacter, "hideLater", true), (hideRow.show, hideRow.tag, hideRow.tagRunNormally));
			Assert.Equal(30, Event<LevelEvent_SetClapSounds>(data).p2Sound.Value.pan);
			var gameSound = Event<LevelEvent_SetGameSound>(data);
			Assert.Equal(("sndMistake", 70, -10), (gameSound.sounds[0].filename, gameSound.sounds[0].volume, gameSound.sortOrderOffset));
			Assert.Equal((true, 2), (data.usesWindowDance, data.windowCount));

			Assert.Equal(new[] { ConditionalType.LastHit, ConditionalType.TimesExecuted, ConditionalType.Language, ConditionalType.Custom }, data.conditionals.Select(c => c.type));
			Assert.Equal(("once", "First time only", 1), (data.conditionals[1].tag, data.conditionals[1].description, ((Conditional_TimesExecuted)data.conditionals[1]).maxTimes));
			Assert.Equal((6, 2.5f, 3), (data.bookmarks[1].barAndBeat.bar, data.bookmarks[1].barAndBeat.beat, data.bookmarks[1].colorIndex));
			Assert.Equal(("ff66bbff", "00000000"), (data.colorPalette[5], data.colorPalette[20]));
		}

		[Fact]
		public void SavingGivesTheFileBackAndLoadsTheSameAgain()
		{
			string text = ExampleText();
			string saved = Load(text).Encode();
			// The encoded text must match the file character for character, layout included.
			// Encoding the reloaded text must give the same output again.
			Assert.Equal(text, saved);
			Assert.Equal(saved, Load(saved).Encode());
		}

		[Fact]
		public void AnUnknownEventTypeIsSkippedWithAWarning()
		{
			string text = ExampleText();
			// The insertion depends on the exact tabs and newlines before the first event. If that
			// layout changed, Replace would do nothing and the warning assertion would fail.
			var (data, log) = LoadLogged(text.Replace("\t\"events\":\n\t[\n", "\t\"events\":\n\t[\n\t\t{ \"type\": \"NotAnEvent\", \"bar\": 1, \"beat\": 1 },\n"));
			Assert.Contains("[Warning] Error instancing LevelEvent class: RDLevelEditor.LevelEvent_NotAnEvent", log);
			// Encoding gives back the untouched file, so the unknown event was dropped rather than
			// kept.
			Assert.Equal(text, data.Encode());
		}

		[Theory]
		[InlineData("\"rows\":", "\"noRows\":", null)]
		[InlineData("\"events\":", "\"noEvents\":", null)]
		[InlineData("\"settings\":", "\"settings\": 5, \"oldSettings\":", LevelErrorName.LevelSettingsNull)]
		[InlineData("\"type\": \"LastHit\"", "\"type\": \"NoSuchCondition\"", LevelErrorName.LevelDataNull)]
		[InlineData("{ \"bar\": 6, \"beat\": 2.5", "{ \"bar\": \"six\", \"beat\": 2.5", LevelErrorName.LevelEventsNull)]
		[InlineData("\"ff66bbff\"", "\"ff66zz\"", LevelErrorName.LevelEventsNull)]
		public void ABrokenFileFailsWithTheErrorNameTheCodeSets(string part, string broken, LevelErrorName? expected)
		{
			string text = ExampleText();
			// Confirms the replacement happens; otherwise the file would stay valid and the case
			// would test nothing.
			Assert.Contains(part, text);
			var (data, log) = LoadLogged(text.Replace(part, broken));
			// Missing rows or events make the loader return null and log an error. Other damage
			// returns data flagged as failed with an error name: LevelSettingsNull when settings
			// is a number, LevelEventsNull when a bar is a string.
			if (expected == null)
			{
				Assert.Null(data);
				Assert.Contains("Error loading level from text", log);
			}
			else
			{
				Assert.True(RDLevelData.decodingFailed);
				Assert.Equal(expected, data.errorName);
			}
		}

		[Fact]
		public void AnOldVersionsKeysAreMigrated()
		{
			RDLevelData data = Load("""
				{
					"settings": { "version": 4, "rankLowerBounds": [0, 20, 15, 10, 5, 0] },
					"rows": [ { "type": "MakeRow", "bar": 1, "beat": 1, "row": 0, "rowType": "Classic", "player": "P1", "character": "Samurai", "rooms": [0] } ],
					"events": [
						{ "type": "PlaySound", "bar": 1, "beat": 1, "sound": "Stick", "volume": 40 },
						{ "type": "SetBeatSound", "bar": 1, "beat": 1, "row": 0, "filename": "clap.wav", "volume": 40 },
						{ "type": "HideRow", "bar": 1, "beat": 1, "row": 0, "show": false },
						{ "type": "MoveCamera", "bar": 1, "beat": 1, "rooms": [1] },
						{ "type": "MoveRow", "bar": 1, "beat": 1, "row": 0, "target": "Character" },
						{ "type": "AddClassicBeat", "bar": 1, "beat": 1, "row": 0, "tick": 1, "swing": 0.5 },
						{ "type": "SetTheme", "bar": 1, "beat": 1, "preset": "Kaleidoscope" },
						{ "type": "ShowDialogue", "bar": 1, "beat": 1, "text": "hi", "playTextSounds": true },
						{ "type": "SetClapSounds", "bar": 1, "beat": 1, "p2Sound": "ClapHitP2", "cpuSound": "ClapHitCPU" },
						{ "type": "SetRowXs", "bar": 1, "beat": 1, "row": 0, "pattern": "-x----", "syncoBeat": 2, "syncoVolume": 80, "syncoPlayModifierSound": true },
						{ "type": "AddOneshotBeat", "bar": 1, "beat": 1, "row": 0, "tick": 0.5, "skipshot": true, "interval": 2, "squareSound": true },
						{ "type": "Tile", "bar": 1, "beat": 1, "target": "lamp", "position": [10, 20] },
						{ "type": "NewWindowDance", "bar": 1, "beat": 1, "preset": "Ellipse", "speed": 0.5 },
						{ "type": "CustomFlash", "bar": 1, "beat": 1, "startColor": "ff000080" },
						{ "type": "TintRows", "bar": 1, "beat": 1, "row": 0, "borderColor": "00ff00", "borderOpacity": 40, "tag": "t" },
						{ "type": "FloatingText", "bar": 1, "beat": 1, "narrate": true },
						{ "type": "FlipScreen", "bar": 1, "beat": 1, "x": true, "y": false },
						{ "type": "SetForeground", "bar": 1, "beat": 1, "image": "fg.png", "contentMode": "Tiled", "scrollX": 2, "scrollY": 3 }
					]
				}
				""");

			Assert.False(RDLevelData.decodingFailed);
			// Loading version 4 adds these four mods to the settings.
			Assert.Equal(new[] { "booleansDefaultToTrue", "classicHitParticles", "legacyTaggedEvents", "runTaggedEventsWhileScrubbing" }, data.settings.mods);
			// The sound name is mapped to "StickOld", while its volume of 40 is kept.
			Assert.Equal(("StickOld", 40), (Event<LevelEvent_PlaySound>(data).sound.filename, Event<LevelEvent_PlaySound>(data).sound.volume));
			// Here the volume is not carried over: 40 in the file becomes 100.
			Assert.Equal(("clap.wav", 100), (Event<LevelEvent_SetBeatSound>(data).sound.filename, Event<LevelEvent_SetBeatSound>(data).sound.volume));
			Assert.Equal(RowVisibilityMode.Hidden, Event<LevelEvent_HideRow>(data).show);
			Assert.Equal((4, true), (Event<LevelEvent_MoveCamera>(data).room, Event<LevelEvent_MoveCamera>(data).legacyOnTopMovement));
			Assert.True(Event<LevelEvent_MoveRow>(data).customPosition);
			Assert.True(Event<LevelEvent_AddClassicBeat>(data).legacy);
			Assert.Equal((RDTheme.HallOfMirrors, true), (Event<LevelEvent_SetTheme>(data).preset, Event<LevelEvent_SetTheme>(data).moveRowContainer));
			Assert.Equal((4, false), (Event<LevelEvent_ShowDialogue>(data).room, Event<LevelEvent_ShowDialogue>(data).playTextSounds));
			// The CPU clap sound takes the file name given for P2.
			Assert.Equal("ClapHitP2", Event<LevelEvent_SetClapSounds>(data).cpuSound.Value.filename);
			Assert.Equal((0, false), (Event<LevelEvent_SetRowXs>(data).syncoVolume, Event<LevelEvent_SetRowXs>(data).syncoPlayModifierSound));
			// Interval 2 becomes 1, and squareSound becomes subdivSound.
			Assert.Equal((1f, true), (Event<LevelEvent_AddOneshotBeat>(data).interval, Event<LevelEvent_AddOneshotBeat>(data).subdivSound));
			// The tile position [10, 20] is negated to (-10, -20).
			Assert.Equal((-10f, -20f), (Event<LevelEvent_Tile>(data).position.Value.x, Event<LevelEvent_Tile>(data).position.Value.y));
			// A window dance speed of 0.5 is scaled to 50, and below, TintRows border opacity 40
			// becomes an alpha of 0.4.
			Assert.Equal(50f, Event<LevelEvent_NewWindowDance>(data).speed);
			Assert.Equal(50, Event<LevelEvent_CustomFlash>(data).startOpacity);
			Assert.Equal(0.4f, Event<LevelEvent_TintRows>(data).borderColor.alpha.Value, 4);
			Assert.False(Event<LevelEvent_FloatingText>(data).narrate);
			Assert.Equal(new[] { true, false }, Event<LevelEvent_FlipScreen>(data).flip);
			Assert.Equal(new[] { "fg.png" }, Event<LevelEvent_SetForeground>(data).images);
			Assert.Equal((2f, 3f), (Event<LevelEvent_SetForeground>(data).speed.x, Event<LevelEvent_SetForeground>(data).speed.y));
		}

		[Fact]
		public void ALevelWithoutSettingsIsReadAsTheFirstVersion()
		{
			RDLevelData data = Load("""{ "rows": [], "events": [ { "type": "HideRow", "bar": 1, "beat": 1, "show": true } ] }""");
			// With no settings object, the file is read as version 1, and its HideRow show true
			// maps to Visible.
			Assert.Equal(1, data.settings.version);
			Assert.Equal(RowVisibilityMode.Visible, Event<LevelEvent_HideRow>(data).show);
		}
	}
}
