/*
 * Checks theme presets, background colours and images, foregrounds, decoration sprites from the
 * level folder and the ward rooms' own controls. Each test loads a small level through
 * PresentationTests.Start and advances it with PresentationTests.RunTo. Level puts the given
 * events after a PlaySong at 120 BPM with an offset of 0, so bar start times are fixed, and files
 * such as PNGs from Png are passed along with it. A test asserts shortly after its events' bar
 * starts, then runs on to a later bar and asserts again. Bg throws unless exactly one background
 * has the given name.
 */
using System;
using System.IO;
using System.Linq;
using RDLevelEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ThemesTests : IDisposable
	{
		// Bars are 4 s long (120 BPM, 8 crotchets): bar 2 starts at song time 4 s, bar 3 at 8 s.
		static string Level(params string[] events) => "{ \"settings\": { \"version\": 65, \"rankLowerBounds\": [0, 20, 15, 10, 5, 0] }, \"rows\": [], \"events\": [ "
			+ "{ \"type\": \"PlaySong\", \"bar\": 1, \"beat\": 1, \"song\": {\"filename\": \"none.wav\", \"offset\": 0}, \"bpm\": 120 }"
			+ string.Concat(events.Select(e => ", " + e)) + "] }";

		public void Dispose()
		{
			// Puts the level source back to InternalPath after each test.
			scnGame.levelToLoadSource = LevelSource.InternalPath;
		}

		static scnGame Start(string level, double songTime, params (string name, byte[] bytes)[] files) => PresentationTests.Start(level, songTime, files);

		static void RunTo(double songTime) => PresentationTests.RunTo(songTime);

		static Background Bg(string name) => scrVfxControl.instance.backgrounds.Single(b => b.name == name);

		/// <summary>
		/// Only the image size matters to the scaling asserts below, so the texture's pixels are
		/// left as they are.
		/// </summary>
		static byte[] Png(int width, int height) => new Texture2D(width, height).EncodeToPNG();

		[Fact]
		public void ThemesShowTheirBackgroundsAndEffectsAndScrollWithinTheirBounds()
		{
			// The changes at bar 2 (4 s) are checked at 5.2 s; room 0's switch at bar 3 (8 s) is
			// checked at 8.2 s.
			scnGame game = Start(Level(
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [0], \"preset\": \"InsomniacDay\" }",
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [1], \"preset\": \"Matrix\" }",
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [2], \"preset\": \"HospitalWard\", \"enablePosition\": true, \"positionX\": 5000, \"positionDuration\": 2 }",
				"{ \"type\": \"SetTheme\", \"bar\": 3, \"beat\": 1, \"rooms\": [0], \"preset\": \"NeonMuseum\" }"), 5.2);
			RDRoom room0 = game.rooms[0];
			Assert.True(Bg("SkySS").visible);
			Assert.Equal(room0.backgroundContainerCamera, Bg("SkySS").transform.parent);
			Assert.False(Bg("NeonMuseum").visible);
			Assert.True(room0.camera.GetComponent<VideoBloom>().enabled);
			Assert.True(room0.vignette.gameObject.activeSelf);
			// The ward slides left by the positioning clamped to its bounds (1172) from its default place.
			Assert.Equal(1024f + 6000f + 500f - 1172f, game.rooms[2].hospitalWard.transform.localPosition.x, 1);
			// Saved now so that the check after 8.2 s can show the Matrix texture has scrolled.
			Vector2 matrixOffset = Bg("Matrix/2").shaderRenderer.material.mainTextureOffset;
			Assert.True(Bg("Matrix/2").visible);
			Assert.Equal("Background", Bg("Matrix/2").shaderRenderer.sortingLayerName);

			RunTo(8.2);
			Assert.False(Bg("SkySS").visible);
			Assert.True(Bg("NeonMuseum").visible);
			Assert.False(room0.camera.GetComponent<VideoBloom>().enabled);
			Assert.NotEqual(matrixOffset, Bg("Matrix/2").shaderRenderer.material.mainTextureOffset);
		}

		[Fact]
		public void BackgroundColourImageAndForegroundLayersShowAndScroll()
		{
			scnGame game = Start(Level(
				"{ \"type\": \"SetBackgroundColor\", \"bar\": 2, \"beat\": 1, \"rooms\": [0], \"backgroundType\": \"Color\", \"color\": \"ff000080\" }",
				"{ \"type\": \"SetBackgroundColor\", \"bar\": 2, \"beat\": 1, \"rooms\": [1], \"backgroundType\": \"Image\", \"image\": [\"sky.png\"], \"contentMode\": \"AspectFit\" }",
				"{ \"type\": \"SetBackgroundColor\", \"bar\": 2, \"beat\": 1, \"rooms\": [2], \"backgroundType\": \"Image\", \"image\": [\"tile.png\"], \"contentMode\": \"Tiled\", \"scrollX\": 32, \"scrollY\": 0 }",
				"{ \"type\": \"SetForeground\", \"bar\": 2, \"beat\": 1, \"rooms\": [1], \"image\": [\"tile.png\"], \"contentMode\": \"Tiled\", \"scrollX\": 0, \"scrollY\": -64, \"color\": \"ffffff80\" }"),
				4.5, ("sky.png", Png(64, 32)), ("tile.png", Png(16, 16)));
			// The expected camera colour has its red scaled by the 128/255 alpha, so
			// half-transparent red is stored as (128/255, 0, 0, 128/255).
			Assert.Equal(new Color(128 / 255f, 0f, 0f, 128 / 255f), game.rooms[0].camera.backgroundColor);
			// AspectFit keeps the 64 by 32 image's 2:1 ratio, giving 352 by 176.
			Assert.Equal(new Vector3(352f, 176f, 1f), game.rooms[1].GetTextureLayer(RDSortingLayer.Background).transform.localScale);
			MeshRenderer tiled = game.rooms[2].GetTextureLayer(RDSortingLayer.Background).GetComponent<MeshRenderer>();
			MeshRenderer foreground = game.rooms[1].GetTextureLayer(RDSortingLayer.Foreground).GetComponent<MeshRenderer>();
			// 22 by 12.375 tiles of 16 px cover 352 by 198 px.
			Assert.Equal(new Vector2(22f, 12.375f), tiled.material.mainTextureScale);
			Assert.Equal("Foreground", foreground.sortingLayerName);
			Assert.Equal(0.5f, foreground.material.color.a, 2);
			Vector2 before = tiled.material.mainTextureOffset, foregroundBefore = foreground.material.mainTextureOffset;

			// A quarter of a second later, 2 tiles a second moves the background offset by 0.5.
			// Adding 1 before % 1 keeps the expected value within 0 to 1.
			RunTo(4.75);
			// 32 px/s over a 16 px tile is 2 tiles a second, to the left; -64 px/s over 16 px is 4 a second, upwards.
			Assert.Equal((before.x - 0.5f + 1f) % 1f, tiled.material.mainTextureOffset.x, 1);
			// 4 tiles a second for 0.25 s is one whole tile, so the wrapped foreground offset
			// comes back to where it started.
			Assert.Equal((foregroundBefore.y + 1f) % 1f, foreground.material.mainTextureOffset.y, 1);
		}

		[Fact]
		public void ADecorationFromTheLevelFolderIsMovedTintedTiledBlendedAnimatedHiddenAndReordered()
		{
			// lamp.png is 32 by 16, and lamp.json cuts it into two 16 by 16 frames, which the
			// looping blink clip uses.
			scnGame game = Start(Level(
				"{ \"type\": \"MakeSprite\", \"bar\": 1, \"beat\": 1, \"rooms\": [0], \"spriteId\": \"lamp\", \"filename\": \"lamp.png\", \"character\": \"Custom\" }",
				"{ \"type\": \"MakeSprite\", \"bar\": 1, \"beat\": 1, \"rooms\": [0], \"spriteId\": \"gone\", \"filename\": \"lamp.png\", \"character\": \"Custom\" }",
				"{ \"type\": \"Move\", \"bar\": 2, \"beat\": 1, \"target\": \"lamp\", \"position\": [25, 75], \"scale\": [2, 3], \"angle\": 90, \"duration\": 2 }",
				"{ \"type\": \"Tint\", \"bar\": 2, \"beat\": 1, \"target\": \"lamp\", \"border\": \"Outline\", \"borderColor\": \"00ff00\", \"borderPulse\": false, \"tint\": true, \"tintColor\": \"0000ff\", \"opacity\": 50, \"duration\": 0 }",
				"{ \"type\": \"Blend\", \"bar\": 2, \"beat\": 1, \"target\": \"lamp\", \"blendType\": \"Additive\" }",
				"{ \"type\": \"PlayAnimation\", \"bar\": 2, \"beat\": 1, \"target\": \"lamp\", \"expression\": \"blink\" }",
				"{ \"type\": \"SetVisible\", \"bar\": 2, \"beat\": 1, \"target\": \"gone\", \"visible\": false }",
				"{ \"type\": \"Tile\", \"bar\": 3, \"beat\": 1, \"target\": \"lamp\", \"tiling\": [2, 4], \"position\": [0.5, 0], \"speed\": [0, 1], \"tilingType\": \"Scroll\", \"duration\": 0 }",
				"{ \"type\": \"ReorderSprite\", \"bar\": 3, \"beat\": 1, \"target\": \"lamp\", \"newRoom\": \"Room2\", \"depth\": 3, \"sortingLayerName\": \"Default\" }"),
				5.2, ("lamp.png", Png(32, 16)),
				("lamp.json", System.Text.Encoding.UTF8.GetBytes("{ \"size\": [16, 16], \"clips\": [ { \"name\": \"neutral\", \"frames\": [0] }, { \"name\": \"blink\", \"frames\": [0, 1], \"fps\": 2, \"loop\": true } ] }")));
			CustomSprite lamp = game.currentLevel.sprites["lamp"];
			Assert.Equal(game.rooms[0].spriteContainer, lamp.transform.parent);
			// Position [25, 75] becomes 25% of 352 = 88 and 75% of 198 = 148.5.
			Assert.Equal(new Vector3(88f, 148.5f, 0f), lamp.transform.localPosition);
			Assert.Equal(new Vector3(2f, 3f, 1f), lamp.transform.localScale);
			Assert.Equal(90f, lamp.transform.localEulerAngles.z, 1);
			Material material = lamp.renderer.material;
			Assert.Equal((1f, 1f, 1f), (material.GetFloat(RDShaderProperties.OutlineID), material.GetFloat("_BlendFirst"), material.GetFloat("_BlendSecond")));
			Assert.Equal(new Color(0f, 1f, 0f), material.GetColor(RDShaderProperties.GlowColorID));
			Assert.Equal(new Color(0f, 0f, 1f), material.GetColor(RDShaderProperties.OverlayColorID));
			Assert.Equal(0.5f, material.GetFloat(RDShaderProperties.OpacityID));
			Assert.Equal("blink", lamp.customAnimation.currentClip.name);
			Assert.False(game.currentLevel.sprites["gone"].gameObject.activeSelf);

			RunTo(8.5);
			Assert.Equal(game.rooms[1].spriteContainer, lamp.transform.parent);
			// ReorderSprite moves the lamp into room 1's container but keeps its local position.
			Assert.Equal(new Vector3(88f, 148.5f, 0f), lamp.transform.localPosition);
			// A depth of 3 gives a sorting order of -3.
			Assert.Equal(-3, lamp.renderer.sortingOrder);
			Assert.Equal(new Vector2(2f, 4f), material.mainTextureScale);
			Assert.Equal(0.5f, material.mainTextureOffset.x, 2);
			// At 8.5 s, half a second into bar 3, a y speed of 1 gives an offset of about 0.5; the
			// x offset is the 0.5 set by position.
			Assert.Equal(0.5f, material.mainTextureOffset.y, 1);
		}

		[Fact]
		public void TheRoomsWardControlsReachTheirWards()
		{
			scnGame game = Start(Level(
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [0], \"preset\": \"CoffeeShop\", \"variant\": 1 }",
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [1], \"preset\": \"ColeWardNight\" }",
				"{ \"type\": \"SetTheme\", \"bar\": 2, \"beat\": 1, \"rooms\": [2], \"preset\": \"AthleteWard\" }"), 4.2);
			var shop = game.rooms[0].coffeeShop.GetComponent<RDCoffeeShop>();
			Assert.True(shop.night.activeSelf);
			Assert.False(shop.lights.gameObject.activeSelf);
			// The door and the Cole lights are driven by calling the rooms' methods directly
			// rather than through level events.
			game.rooms[0].CafeDoor(false);
			Assert.True(shop.doorOpened.activeSelf);
			var cole = game.rooms[1].coleWard.GetComponent<RDHoodieBoyWard>();
			game.rooms[1].ColeLight(1);
			Assert.Equal(new[] { 0f, 1f, 0f }, cole.lights.Select(l => l.color.a));
			var athletes = game.rooms[2].athleteWard.GetComponent<RDAthleteWard>();
			// Each update goes straight to the athlete ward; after 0.3 s of engine time the
			// asserts read both scoreboards.
			athletes.SetScoreboardLightsWithString(true, "GO", 2, true);
			athletes.SetScoreboardLightsWithString(true, "X", 0, false);
			athletes.UpdateScoreboard(HitType.Miss, null, false);
			athletes.UpdateScoreboard(HitType.Hit, null, false);
			athletes.UpdateScoreboard(HitType.Hit, null, false);
			EngineWorld.RunFor(0.3f);
			Assert.False(shop.doorOpened.activeSelf);
			Assert.Equal(("X GO", "2"), (athletes.homeScoreboard.text, athletes.awayScoreboard.text));
			game.rooms[1].ColeLight(-1);
			Assert.All(cole.lights, l => Assert.Equal(0f, l.color.a));
		}
	}
}
