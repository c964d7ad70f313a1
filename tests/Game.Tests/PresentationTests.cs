/*
 * Plays generated levels to chosen song times and checks how rows, characters, tints, pivots,
 * spinning rows and hands look. Level builds the JSON from row specs and raw event strings, all at
 * 120 BPM with a song file that is never written. In a row spec a leading "*" makes a Oneshot row,
 * the name before "@" is the character, and the number after it is the room, 0 when absent. Start
 * writes the level and any extra files into a fresh folder, loads it as an external level and
 * steps to a song time; RunTo steps further between asserts, so each test reads the scene as a
 * timeline.
 */
using System;
using System.IO;
using System.Linq;
using RDLevelEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PresentationTests : IDisposable
	{
		// Bars are 4 s long (120 BPM, 8 crotchets): bar 2 starts at song time 4 s, bar 3 at 8 s.
		static string Level(string[] rows, params string[] events) => "{ \"settings\": { \"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": ["
			+ string.Join(", ", rows.Select((r, i) => $"{{ \"type\": \"MakeRow\", \"bar\": 1, \"beat\": 1, \"row\": {i}, \"rowType\": \"{(r.StartsWith('*') ? "Oneshot" : "Classic")}\", \"player\": \"P1\", \"character\": \"{r.TrimStart('*').Split('@')[0]}\", \"rooms\": [{(r.Contains('@') ? r.Split('@')[1] : "0")}], \"pulseSound\": \"Shaker\" }}"))
			+ "], \"events\": [ { \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"none.wav\", \"offset\": 0}, \"bpm\": 120 }"
			+ string.Concat(events.Select(e => ", " + e)) + "] }";

		/// <summary>
		/// Holds the console output captured by the latest Start, which the hands test checks for
		/// exceptions.
		/// </summary>
		static string log;

		public void Dispose()
		{
			// Resets the two-player flag and the level source that Start switches to ExternalPath.
			GC.twoPlayerMode = false;
			scnGame.levelToLoadSource = LevelSource.InternalPath;
		}

		// Plays the level from a fresh folder (holding the given extra files) up to the song time.
		internal static scnGame Start(string level, double songTime, params (string name, byte[] bytes)[] files)
		{
			new PresentationTests().Dispose();
			string dir = Path.Combine(Path.GetTempPath(), "presentation-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "level.rdlevel"), level);
			foreach (var (name, bytes) in files)
			{
				File.WriteAllBytes(Path.Combine(dir, name), bytes);
			}
			// ExternalPath together with currentLevelPath points scnGame at the file just written.
			scnGame.levelToLoadSource = LevelSource.ExternalPath;
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			log = PlayLevelTests.Log(() =>
			{
				Persistence.Load();
				EngineWorld.Reset();
				EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
				scnGame previous = scnGame.instance;
				EngineWorld.RunStartupMethods("scnGame");
				// Steps at most 60 frames until scnGame.instance is no longer the one from before
				// the boot, that is, until the new scene has set its own instance.
				for (int i = 0; i < 60 && scnGame.instance == previous; i++)
				{
					EngineWorld.Step();
				}
				RunTo(songTime);
			});
			return scnGame.instance;
		}

		internal static void RunTo(double songTime)
		{
			// Steps until an instance exists, has started and its visualPos reaches songTime,
			// giving up after 3600 steps; it never steps back, so a songTime already passed does
			// nothing.
			for (int i = 0; i < 3600 && (scnGame.instance == null || !scnGame.instance.started || scnGame.instance.conductor.visualPos < songTime); i++)
			{
				EngineWorld.Step();
			}
		}

		static RowEntity Ent(scnGame game, int row) => game.rows[row].ent;

		/// <summary>
		/// Gives "data name:clip name", e.g. "Paige:happy"; with no current clip the part after the
		/// colon is empty.
		/// </summary>
		static string Clip(scnGame game, int row) => Ent(game, row).character.customAnimation.data.name + ":" + Ent(game, row).character.customAnimation.currentClip?.name;

		[Fact]
		public void HideMoveAndReorderRowChangeVisibilityPlaceSortOrderAndRoom()
		{
			scnGame game = Start(Level(new[] { "Samurai", "Paige", "*Samurai" },
				"{ \"type\": \"HideRow\", \"bar\": 2, \"beat\": 1, \"row\": 2, \"show\": \"Hidden\", \"transition\": \"Instant\" }",
				"{ \"type\": \"HideRow\", \"bar\": 2, \"beat\": 1, \"row\": 1, \"show\": \"OnlyRow\" }",
				"{ \"type\": \"MoveRow\", \"bar\": 2, \"beat\": 1, \"row\": 0, \"target\": \"WholeRow\", \"rowPosition\": [50, 25], \"angle\": 90, \"duration\": 4 }",
				"{ \"type\": \"HideRow\", \"bar\": 3, \"beat\": 1, \"row\": 2, \"show\": \"OnlyCharacter\", \"transition\": \"Instant\" }",
				"{ \"type\": \"ReorderRow\", \"bar\": 3, \"beat\": 1, \"row\": 1, \"newRoom\": null, \"sortingOrder\": null, \"order\": 1, \"transition\": \"Instant\" }",
				"{ \"type\": \"ReorderRow\", \"bar\": 3, \"beat\": 1, \"row\": 0, \"newRoom\": \"Room2\", \"sortingOrder\": null, \"order\": null, \"transition\": \"Instant\" }"), 3.9);
			// Before bar 2 at 4 s the three rows of room 0 sit 42 apart, at 141, 99 and 57, and
			// the Oneshot row 2 has sorting order 2.
			Assert.Equal(new[] { 141f, 99f, 57f }, Enumerable.Range(0, 3).Select(i => Ent(game, i).transform.localPosition.y));
			Assert.Equal(game.rooms[0].rowContainer, Ent(game, 2).transform.parent);
			Assert.Equal(2, Ent(game, 2).character.shaderRenderer.sortingOrder);

			RunTo(5.0);
			// MoveRow's 4 beats last 2 s at 120 BPM, so at 5.0 the row is partway across and by
			// 7.0 it has arrived.
			Assert.InRange(Ent(game, 0).transform.localPosition.x, 60f, 120f);
			Assert.Equal((RowVisibilityMode.Hidden, false), (Ent(game, 2).appearance, Ent(game, 2).character.visible));
			Assert.False(Ent(game, 1).character.visible);
			Assert.True(Ent(game, 1).heart.gameObject.activeSelf);

			RunTo(7.0);
			Assert.Equal(new Vector3(176f, 49.5f, 0f), Ent(game, 0).transform.localPosition);
			Assert.Equal(90f, Ent(game, 0).transform.localEulerAngles.z, 1);
			Assert.Equal(99f, Ent(game, 1).transform.localPosition.y);

			RunTo(8.5);
			Assert.Equal(RowVisibilityMode.OnlyCharacter, Ent(game, 2).appearance);
			Assert.True(Ent(game, 2).character.visible);
			Assert.False(Ent(game, 2).heart.gameObject.activeSelf);
			// At bar 3 (8 s) row 1 gets order 1, giving sort order [1, 0, 2], and row 0 moves to
			// the second room; rows 1 and 2, left in room 0, are laid out again at 120 and 78.
			Assert.Equal(new[] { 1, 0, 2 }, game.rowSortOrder);
			Assert.Equal(new[] { 1, 0, 2 }, Enumerable.Range(0, 3).Select(i => Ent(game, i).sortDepth));
			Assert.Equal(game.rooms[1].rowContainer, Ent(game, 0).transform.parent);
			Assert.Equal(new[] { 120f, 78f }, new[] { 1, 2 }.Select(i => Ent(game, i).transform.localPosition.y));
		}

		[Fact]
		public void ChangeCharacterAndPlayExpressionShowTheCharacterAndItsExpression()
		{
			const string pupil = "{ \"size\": [32, 32], \"clips\": [ { \"name\": \"neutral\", \"frames\": [0, 1], \"fps\": 2, \"loop\": true }, { \"name\": \"wave\", \"frames\": [5], \"fps\": 2, \"loop\": true } ] }";
			byte[] png = new Texture2D(128, 64).EncodeToPNG();
			scnGame game = Start(Level(new[] { "Samurai", "Samurai", "Paige", "Samurai", "custom:Pupil" },
				"{ \"type\": \"ChangeCharacter\", \"bar\": 2, \"beat\": 1, \"row\": 0, \"character\": \"Paige\" }",
				"{ \"type\": \"ChangeCharacter\", \"bar\": 2, \"beat\": 1, \"row\": 1, \"character\": \"Custom\", \"customCharacter\": \"Pupil\" }",
				"{ \"type\": \"ChangeCharacter\", \"bar\": 2, \"beat\": 1, \"row\": 3, \"character\": \"Custom\", \"customCharacter\": \"Broken\" }",
				"{ \"type\": \"PlayExpression\", \"bar\": 2, \"beat\": 1, \"row\": 2, \"expression\": \"happy\" }",
				"{ \"type\": \"PlayExpression\", \"bar\": 3, \"beat\": 1, \"row\": 0, \"expression\": \"surprised\" }",
				"{ \"type\": \"PlayExpression\", \"bar\": 3, \"beat\": 1, \"row\": 1, \"expression\": \"wave\" }",
				"{ \"type\": \"PlayExpression\", \"bar\": 3, \"beat\": 1, \"row\": 2, \"expression\": \"missed\", \"replace\": true, \"target\": \"Neutral\" }",
				"{ \"type\": \"PlayExpression\", \"bar\": 3, \"beat\": 2, \"row\": 0, \"expression\": \"nothing\" }"), 4.1,
				("Pupil.json", System.Text.Encoding.UTF8.GetBytes(pupil)), ("Pupil.png", png), ("Broken.json", new byte[] { (byte)'{' }), ("Broken.png", png));
			// Row 3's change to "Broken", whose JSON is a lone "{", leaves it as Samurai; row 4
			// starts as the custom Pupil through its "custom:" spec.
			Assert.Equal(new[] { "Paige:neutral", "Pupil:neutral", "Paige:happy", "Samurai:neutral", "Pupil:neutral" }, Enumerable.Range(0, 5).Select(i => Clip(game, i)));
			Assert.Equal(Character.Custom, Ent(game, 1).character.character);
			// Pupil's 32 × 32 frames on the 128 × 64 sheet take 32/128 = 0.25 of its width and
			// 32/64 = 0.5 of its height.
			Assert.Equal(new Vector2(0.25f, 0.5f), Ent(game, 1).character.shaderRenderer.sharedMaterial.mainTextureScale);

			RunTo(6.0);
			Assert.Equal("Paige:neutral", Clip(game, 2));

			RunTo(8.9);
			// The "nothing" expression at bar 3 beat 2 (8.5 s) leaves row 0 on surprised.
			Assert.Equal(new[] { "Paige:surprised", "Pupil:wave", "Paige:missed" }, Enumerable.Range(0, 3).Select(i => Clip(game, i)));
			// The sheet holds 4 columns by 2 rows, so frame 5 of "wave" is column 1 of the second
			// row: offset x 1 × 0.25 = 0.25 and y 0.
			Assert.Equal(new Vector2(0.25f, 0f), Ent(game, 1).character.shaderRenderer.sharedMaterial.mainTextureOffset);
			Assert.Equal("missed", Ent(game, 2).character.neutralAnimName);
		}

		[Fact]
		public void TintRowsTweensBorderTintAndOpacityOfTheRowAndItsBoxAndPulsesTheBorder()
		{
			scnGame game = Start(Level(new[] { "Samurai", "Paige@1" },
				"{ \"type\": \"TintRows\", \"bar\": 2, \"beat\": 1, \"row\": 0, \"border\": \"Outline\", \"borderColor\": \"ff0000\", \"borderPulse\": false, \"tint\": true, \"tintColor\": \"0000ff\", \"opacity\": 50, \"duration\": 4, \"effect\": \"Electric\" }",
				"{ \"type\": \"TintRows\", \"bar\": 2, \"beat\": 1, \"row\": -1, \"rooms\": [1], \"border\": \"Glow\", \"borderColor\": \"00ff00\", \"borderPulseMin\": 0.2, \"borderPulseMax\": 0.6 }"), 5.0);
			RowEntity row = Ent(game, 0);
			// The 4-beat tint runs from 4 s to 6 s, so at 5.0 the opacity is partway toward its
			// 0.5 target.
			Assert.InRange(row.shaderData.opacity, 0.6f, 0.9f);

			RunTo(7.0);
			Material character = row.character.shaderRenderer.sharedMaterial;
			Assert.Equal(0.5f, character.GetFloat("_Opacity"));
			Assert.Equal(1f, character.GetFloat("_Outline"));
			Assert.Equal(1f, character.GetFloat("_NoiseTexturePower"));
			Assert.Equal(Color.red, character.GetColor("_GlowColor"));
			Assert.Equal(new Color(0f, 0f, 1f), character.GetColor("_ColorOverlay"));
			Assert.Equal(Color.red, row.playerBox.shaderData.borderColor);
			Assert.Equal(Color.red, row.heart.shaderRenderer.sharedMaterial.GetColor("_GlowColor"));
			// Row 1 is reached through row -1 with rooms [1]; its pulsing glow sits at
			// borderPulseMin, alpha 0.2, and only it gets an active glow tracker, since row 0 has
			// borderPulse false.
			Assert.Equal(new Color(0f, 1f, 0f, 0.2f), Ent(game, 1).shaderData.borderColor);
			Assert.Null(row.borderGlowTracker);
			Assert.True(Ent(game, 1).borderGlowTracker.isActive);
		}

		[Fact]
		public void TintRowsOnOneRowLeavesTheOtherRowsOfItsRoomAsTheyAre()
		{
			scnGame game = Start(Level(new[] { "Samurai", "Paige", "Paige" },
				"{ \"type\": \"TintRows\", \"bar\": 2, \"beat\": 1, \"row\": 1, \"border\": \"None\", \"tint\": true, \"tintColor\": \"ff0000\", \"opacity\": 50, \"duration\": 0 }"), 4.5);
			// A tint on row 1 alone leaves rows 0 and 2 with a clear overlay and full opacity.
			Assert.Equal(new[] { Color.clear, Color.red, Color.clear }, Enumerable.Range(0, 3).Select(i => Ent(game, i).character.shaderRenderer.sharedMaterial.GetColor("_ColorOverlay")));
			Assert.Equal(new[] { 1f, 0.5f, 1f }, Enumerable.Range(0, 3).Select(i => Ent(game, i).shaderData.opacity));
		}

		[Fact]
		public void APivotIsThePointARowOrDecorationTurnsAbout()
		{
			scnGame game = Start(Level(new[] { "Samurai" },
				"{ \"type\": \"MakeSprite\", \"bar\": 1, \"beat\": 1, \"rooms\": [0], \"spriteId\": \"lamp\", \"filename\": \"lamp.png\", \"character\": \"Custom\" }",
				"{ \"type\": \"MoveRow\", \"bar\": 2, \"beat\": 1, \"row\": 0, \"target\": \"WholeRow\", \"rowPosition\": [50, 50], \"angle\": 90, \"pivot\": 1, \"duration\": 0 }",
				"{ \"type\": \"Move\", \"bar\": 2, \"beat\": 1, \"target\": \"lamp\", \"angle\": 90, \"pivot\": [0, 100], \"duration\": 0 }"), 4.5,
				("lamp.png", new Texture2D(32, 16).EncodeToPNG()), ("lamp.json", System.Text.Encoding.UTF8.GetBytes("{ \"size\": [16, 16], \"clips\": [ { \"name\": \"neutral\", \"frames\": [0] } ] }")));
			// The lamp's quad runs from 0 to 16 in x and from -16 to 0 in y, so pivot [0, 100]
			// puts its top-left corner at the origin.
			Assert.Equal(new Vector3(176f, 99f - 352f, 0f), Ent(game, 0).character.transform.position);
			Mesh quad = game.currentLevel.sprites["lamp"].GetComponent<MeshFilter>().mesh;
			Assert.Equal(new[] { new Vector3(0f, -16f), new Vector3(16f, -16f), new Vector3(0f, 0f), new Vector3(16f, 0f) }, quad.vertices);
		}

		[Fact]
		public void SpinningRowsTurnConnectedRowsAroundTheMainRowAndMergeAndLetThemGo()
		{
			scnGame game = Start(Level(new[] { "Samurai", "Paige", "Paige" },
				"{ \"type\": \"SpinningRows\", \"bar\": 2, \"beat\": 1, \"row\": 1, \"action\": \"Connect\", \"toRow\": 0 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 2, \"beat\": 1, \"row\": 2, \"action\": \"Connect\", \"toRow\": 0 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 2, \"beat\": 2, \"row\": 1, \"action\": \"Rotate\", \"angle\": 120, \"duration\": 4 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 3, \"beat\": 1, \"row\": 0, \"action\": \"ConstantRotation\", \"angle\": 45 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 3, \"beat\": 1, \"row\": 2, \"action\": \"WavyRotation\", \"amplitude\": 10, \"frequency\": 0.5 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 4, \"beat\": 1, \"row\": 1, \"action\": \"Merge\", \"angle\": 0, \"duration\": 2 }",
				"{ \"type\": \"SpinningRows\", \"bar\": 5, \"beat\": 1, \"row\": 2, \"action\": \"Disconnect\" }"), 7.0);
			// By 7.0 row 2, connected to row 0, shares its position; row 1 has finished its 120°
			// turn (4 beats from 4.5 s, ending at 6.5 s), and its character is hidden with row 0
			// as targetCharacterRowEnt.
			Assert.Equal(Ent(game, 0).transform.position, Ent(game, 2).transform.position);
			Assert.Equal(120f, Ent(game, 1).transform.localEulerAngles.z, 1);
			Assert.False(Ent(game, 1).character.visible);
			Assert.Equal(Ent(game, 0), Ent(game, 1).targetCharacterRowEnt);

			RunTo(8.25);
			// At 0.25 s after bar 3, row 0's constant rotation has begun and row 2's wave of
			// amplitude 10 is near its peak.
			Assert.InRange(Ent(game, 0).transform.localEulerAngles.z, 15f, 30f);
			Assert.InRange(Ent(game, 2).transform.localEulerAngles.z, 9f, 10.01f);

			RunTo(14.5);
			// The Merge at bar 4 (12 s) over 2 beats ends by 13 s, leaving row 1 at 0° and shown
			// as OnlyCharacter.
			Assert.Equal(RowVisibilityMode.OnlyCharacter, Ent(game, 1).appearance);
			Assert.Equal(0f, Ent(game, 1).transform.localEulerAngles.z, 1);

			RunTo(16.5);
			// The Disconnect at bar 5 (16 s) shows row 2's character and clears its rotation; rows
			// 0 and 2 take the same 120 and 78 places that two rows take in the first test.
			Assert.True(Ent(game, 2).character.visible);
			Assert.Equal(Quaternion.identity, Ent(game, 2).transform.localRotation);
			Assert.Equal(new[] { 120f, 78f }, new[] { 0, 2 }.Select(i => Ent(game, i).transform.localPosition.y));
		}

		[Fact]
		public void ShowHandsSetHandOwnerAndPaintHandsMoveNameAndColourTheArms()
		{
			scnGame game = Start(Level(new[] { "Samurai" },
				"{ \"type\": \"ShowHands\", \"bar\": 2, \"beat\": 1, \"rooms\": [0], \"hand\": \"Right\", \"action\": \"Show\" }",
				"{ \"type\": \"ShowHands\", \"bar\": 2, \"beat\": 1, \"rooms\": [1], \"hand\": \"Both\", \"action\": \"Return\", \"instant\": true }",
				"{ \"type\": \"SetHandOwner\", \"bar\": 3, \"beat\": 1, \"rooms\": [0], \"hand\": \"Right\", \"character\": \"Ian\" }",
				"{ \"type\": \"SetHandOwner\", \"bar\": 3, \"beat\": 1, \"rooms\": [1], \"hand\": \"Player2\", \"character\": \"Player\" }",
				"{ \"type\": \"PaintHands\", \"bar\": 3, \"beat\": 1, \"rooms\": [0], \"hands\": \"Right\", \"border\": \"Outline\", \"borderColor\": \"ff0000\", \"borderPulse\": false, \"tint\": true, \"tintColor\": \"0000ff\", \"opacity\": 50, \"duration\": 2 }",
				"{ \"type\": \"ShowHands\", \"bar\": 4, \"beat\": 1, \"rooms\": [1], \"hand\": \"Left\", \"action\": \"Hide\" }"), 4.5);
			Assert.DoesNotContain("Exception", log);
			RDArm right = game.handController0.rightArm, left = game.handController0.leftArm;
			// The asserts pair handController0 with room 0's events and handController1 with room
			// 1's; at 4.5 the right arm is still sliding in between 1 and 39, the hidden left arm
			// sits at -60, and room 1's Return is instant.
			Assert.Equal(292f, right.transform.localPosition.x);
			Assert.InRange(right.transform.localPosition.y, 1f, 39f);
			Assert.True(right.hand.visible);
			Assert.False(left.hand.visible);
			Assert.Equal(-60f, left.transform.localPosition.y);
			Assert.True(game.handController1.leftArm.hand.visible);

			RunTo(8.5);
			Assert.Equal(0f, right.transform.localPosition.y);
			// Setting room 1's Player2 hand to Player gives the left arm of handController1 the
			// "P2 hand" sprite.
			Assert.Equal("Ian hand", ((SpriteRenderer)right.hand.shaderRenderer).sprite.name);
			Assert.Equal("P2 hand", ((SpriteRenderer)game.handController1.leftArm.hand.shaderRenderer).sprite.name);
			// PaintHands over 2 beats runs from 8 to 9 s, so at 8.5 the opacity is partway toward
			// 0.5.
			Assert.InRange(right.hand.shaderData.opacity, 0.6f, 0.9f);

			RunTo(13.0);
			Assert.Equal(0.5f, right.hand.shaderRenderer.sharedMaterial.GetFloat("_Opacity"));
			Assert.Equal(Color.red, right.button.shaderData.borderColor);
			// The red border reaches the button but not buttonEffect, whose border stays clear.
			Assert.Equal(Color.clear, right.buttonEffect.shaderData.borderColor);
			Assert.Equal(new Color(0f, 0f, 1f), right.hand.shaderData.overlayColor);
			Assert.False(game.handController1.leftArm.hand.visible);
			Assert.Equal(-60f, game.handController1.leftArm.transform.localPosition.y);
		}
	}
}
