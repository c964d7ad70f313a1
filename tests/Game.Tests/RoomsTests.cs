/*
 * Tests for how level events change the game's rooms: camera moves, zooms, pulses and shakes,
 * overlay flashes and fades, screen filters, and room layout, order and perspective. Each test
 * starts a fresh game scene through Play with a hand-built event list, runs it for a set time,
 * then checks each targeted room's camera, overlay, filters or quad against values worked out from
 * the event settings. Rooms an event does not name serve as a control and must keep their
 * defaults. Dispose clears the static speed and level-select state so one run cannot leak into the
 * next.
 */
using System;
using System.IO;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
	public class RoomsTests : IDisposable
	{
		/// <summary>
		/// Play runs this on a throwaway instance before each setup, so every test starts from
		/// normal speed and no level select, whichever test ran before it.
		/// </summary>
		public void Dispose()
		{
			scnGame.levelSpeed = 1f;
			scnBase.currentLevelSelect = null;
		}

		// Starts scnGame on the given events at 100 BPM (a beat is 0.6 s; bar 1 beat 1 comes 0.5 s in) and runs it.
		static scnGame Play(float seconds, params LevelEvent_Base[] events)
		{
			// Resets the shared statics first, because Play is static and never sees the instance
			// xUnit disposes.
			new RoomsTests().Dispose();
			// A new directory per run, made the working directory, so Persistence.Load reads no
			// saved data left by earlier runs.
			string dir = Path.Combine(Path.GetTempPath(), "rooms-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Directory.SetCurrentDirectory(dir);
			scnGame.currentLevelPath = Path.Combine(dir, "level.rdlevel");
			Persistence.Load();
			EngineWorld.Reset();
			// For every object the engine builds, calls a static method of the same name on
			// Player.SceneSetup if one exists; the ?. skips objects without one.
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods("scnGame");
			var data = new RDLevelData();
			// Rank bounds are set here because these event lists contain no settings of their own.
			data.settings.rankLowerBounds = new float[] { 0, 20, 15, 10, 5, 0 };
			data.levelEvents.AddRange(events);
			RDLevelData.current = data;
			// The level is given straight to the scene instance, with no level file on disk.
			scnGame.instance.currentLevel = new RecordingLevel(data);
			// The time is counted from the start of the scene, so with events at bar 1 beat 1 (0.5
			// s) a run of 0.5 s stops just as they fire.
			EngineWorld.RunFor(seconds);
			return scnGame.instance;
		}

		static Vector3 Position(RDRoom room) => room.camera.transform.localPosition;

		[Fact]
		public void CameraEventsMoveZoomTurnPulseAndShakeTheirRoomsThenSettle()
		{
			// The move lasts 2 beats, 1.2 s; the 40 steps sample it mid-tween and the later 1.5 s
			// run outlasts it.
			scnGame game = Play(0.5f,
				new LevelEvent_MoveCamera { bar = 1, beat = 1, rooms = new[] { 0, 1 }, cameraPosition = new Float2(75f, 25f), zoom = 200, angle = 45f, duration = 2f, ease = Ease.Linear, realMovement = true },
				new LevelEvent_PulseCamera { bar = 1, beat = 1, rooms = new[] { 2 }, strength = 2 },
				new LevelEvent_ShakeScreen { bar = 1, beat = 1, rooms = new[] { 3 } });
			// Room 3's shake is measured as its largest distance from the resting camera position,
			// and room 2's pulse as its smallest orthographic size; pulsed starts above the
			// resting size 99.
			float shaken = 0f, pulsed = 99f;
			for (int i = 0; i < 40; i++)
			{
				EngineWorld.Step();
				shaken = Mathf.Max(shaken, (Position(game.rooms[3]) - new Vector3(176f, 99f, -200f)).magnitude);
				pulsed = Mathf.Min(pulsed, game.rooms[2].camera.orthographicSize);
			}
			Assert.True(shaken > 0f);
			// A pulse of strength 2 briefly shrinks the size 99 by a factor of 1.2, to about 82.5;
			// the zero-digit precision allows for the sampled frame not landing exactly on the
			// peak.
			Assert.Equal(99f / 1.2f, pulsed, 0);
			Assert.InRange(Position(game.rooms[0]).x, 190f, 240f);
			Assert.InRange(game.rooms[1].camera.orthographicSize, 55f, 90f);
			EngineWorld.RunFor(1.5f);
			foreach (RDRoom room in new[] { game.rooms[0], game.rooms[1] })
			{
				// 75% of a 352-wide room is 264, 25% of 198 is 49.5, and zoom 200 halves the
				// resting size 99 to 49.5; the z-angle is compared to three digits because Euler
				// angles come back rounded.
				Assert.Equal(new Vector3(264f, 49.5f, -200f), Position(room));
				Assert.Equal(49.5f, room.camera.orthographicSize);
				Assert.Equal(45f, room.camera.transform.localEulerAngles.z, 3);
			}
			Assert.Equal(99f, game.rooms[2].camera.orthographicSize);
			Assert.Equal(new Vector3(176f, 99f, -200f), Position(game.rooms[3]));
		}

		[Fact]
		public void FlashesAndFadesTweenTheRoomOverlaysForTheirDuration()
		{
			// The run ends 0.6 s after the events fire, halfway through the 2-beat custom flash
			// and fade.
			scnGame game = Play(1.1f,
				new LevelEvent_Flash { bar = 1, beat = 1, rooms = new[] { 0 }, simpleDuration = SimpleDuration.Long },
				new LevelEvent_CustomFlash { bar = 1, beat = 1, rooms = new[] { 1, 2 }, startColor = Color.red.ToCP(), startOpacity = 100, endColor = new Color(0f, 0f, 1f).ToCP(), endOpacity = 50, duration = 2f },
				new LevelEvent_FadeRoom { bar = 1, beat = 1, y = 3, opacity = 25, duration = 2f },
				new LevelEvent_BassDrop { bar = 1, beat = 1, rooms = new[] { 0 } });
			Assert.InRange(game.rooms[0].overlay.sprite.color.a, 0.4f, 0.8f);
			// Halfway from opacity 100 to 50 the alpha is near 0.75.
			Assert.InRange(game.rooms[1].overlay.sprite.color.a, 0.7f, 0.9f);
			Assert.True(game.rooms[0].camera.GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().enabled);
			// Two more seconds take every event past its end.
			EngineWorld.RunFor(2f);
			Assert.Equal(0f, game.rooms[0].overlay.sprite.color.a);
			foreach (int room in new[] { 1, 2 })
			{
				Assert.Equal(new Color(0f, 0f, 1f, 0.5f), game.rooms[room].overlay.sprite.color);
			}
			// FadeRoom picks its room with y, not rooms, so this checks room 3's quad material,
			// where opacity 25 becomes 0.25.
			Assert.Equal(0.25f, game.rooms[3].quadMaterial.GetFloat("_Opacity"));
			// The bass drop turns chromatic aberration on at first, and its offset is back to zero
			// once it ends.
			Assert.Equal(0f, game.rooms[0].camera.GetComponent<CameraFilterPack_Color_Chromatic_Aberration>().Offset, 4);
		}

		[Fact]
		public void ScreenEffectsTurnOnAndOffInTheirRooms()
		{
			// Room -1 targets screen-wide cameras rather than a numbered room: the HUD camera for
			// the flip and the top camera for the invert.
			scnGame game = Play(1.7f,
				new LevelEvent_FlipScreen { bar = 1, beat = 1, rooms = new[] { 0, -1 }, flip = new[] { true, false } },
				new LevelEvent_InvertColors { bar = 1, beat = 1, rooms = new[] { 1, -1 } },
				new LevelEvent_SetVFXPreset { bar = 1, beat = 1, rooms = new[] { 2, 3 }, preset = RDThemeFX.Sepia },
				new LevelEvent_SetVFXPreset { bar = 1, beat = 2, rooms = new[] { 2 }, preset = RDThemeFX.Sepia, enable = false });
			CameraFilterPack_FlipScreen flip = game.rooms[0].camera.GetComponent<CameraFilterPack_FlipScreen>();
			Assert.True(flip.flipX && !flip.flipY);
			Assert.True(scrVfxControl.instance.hudCamera.GetComponent<CameraFilterPack_FlipScreen>().flipX);
			Assert.True(game.rooms[1].camera.GetComponent<CameraFilterPack_Color_Invert>().enabled);
			Assert.True(game.topCamera.camera.GetComponent<CameraFilterPack_Color_Invert>().enabled);
			// Room 0 was never inverted, so it has no invert filter at all, not just a disabled
			// one.
			Assert.Null(game.rooms[0].camera.GetComponent<CameraFilterPack_Color_Invert>());
			Assert.False(game.rooms[2].camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled);
			Assert.True(game.rooms[3].camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled);
		}

		[Fact]
		public void RoomEventsReshapeReorderAndBendTheRooms()
		{
			// Every event here has ended by 2.5 s, since one beat is 0.6 s and the latest ends at
			// 1.1 s.
			scnGame game = Play(2.5f,
				new LevelEvent_ShowRooms { bar = 1, beat = 1, rooms = new[] { 0, 1 }, heights = new[] { 75, 0, 0, 0 }, duration = 1f },
				new LevelEvent_ReorderRooms { bar = 1, beat = 1, order = new[] { 3, 2, 1, 0 } },
				new LevelEvent_SetRoomContentMode { bar = 1, beat = 1, y = 2, mode = ContentMode.AspectFill },
				new LevelEvent_SetRoomPerspective { bar = 1, beat = 1, y = 1, cornerPositions = new[] { new Float2(10f, 0f), new Float2(90f, 0f), new Float2(0f, 100f), new Float2(100f, 100f) }, duration = 1f });
			// Room 0 takes the top 75% of the screen and room 1 the 25% under it, so their rects
			// stack.
			Assert.Equal(new Rect(0f, 0.25f, 1f, 0.75f), game.rooms[0].NormalizedRect());
			Assert.Equal(new Rect(0f, 0f, 1f, 0.25f), game.rooms[1].NormalizedRect());
			Assert.True(game.rooms[1].quadRenderer.enabled);
			// Rooms 2 and 3 are not named in ShowRooms, so their quads are off.
			Assert.False(game.rooms[2].quadRenderer.enabled);
			Assert.Equal(new[] { 1, 2, 3, 4 }, Array.ConvertAll(game.rooms, r => r.quadRenderer.sortingOrder));
			Assert.Equal(ContentMode.AspectFill, game.rooms[2].contentMode);
			// The corner at 10% across the bottom maps to 0.1 − 0.5 = −0.4 in a quad centred on
			// zero, and 0% up maps to −0.5.
			Assert.Equal(new Vector3(-0.4f, -0.5f, 0f), game.rooms[1].currentVertexPositions[0]);
			Assert.Equal(new Vector4(-0.4f, -0.5f, 0f, 0f), game.rooms[1].quadMaterial.GetVector(Shader.PropertyToID("_BottomLeft")));
		}
	}
}
