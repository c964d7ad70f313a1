/*
 * Drives game screens and small UI components through a simulated engine loop and checks what they
 * show, save and load. Each scene test first isolates state: FreshUserData gives it an empty
 * UserData folder in a new working directory, and Start resets static game state, builds the named
 * scene and returns its main component. Input then goes through Press, Click and Tap, which step
 * the loop so each press and release lands in its own frame. Results are read from components, the
 * settings store or written files. Other tests build components by hand after EngineWorld.Reset
 * instead of loading a scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ScreensTests
	{
		/// <summary>
		/// Creates a unique temp folder, named with a GUID in "N" form, and makes it the process
		/// working directory, so relative paths such as "UserData/armSkinP1.png" and anything
		/// Persistence.Load reads resolve there. When settings is given, it is written as
		/// UserData/settings.json before the scene starts; when it is null the folder stays empty.
		/// </summary>
		static void FreshUserData(string settings = null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "screens-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "UserData"));
			Directory.SetCurrentDirectory(dir);
			if (settings != null)
			{
				File.WriteAllText(Path.Combine(dir, "UserData", "settings.json"), settings);
			}
		}

		/// <summary>
		/// Call after FreshUserData so Persistence.Load reads that test's folder. It clears static
		/// fields that an earlier test may have changed (the remembered level select and the level
		/// speed), resets the engine, then builds the scene. The sceneBuilt hook calls the static
		/// method on Player.SceneSetup named like each built object, and does nothing when there is
		/// no such method. One Step runs the first frame before the first object of type T is
		/// returned.
		/// </summary>
		static T Start<T>(string scene) where T : Component
		{
			Persistence.Load();
			scnBase.currentLevelSelect = null;
			scnGame.levelSpeed = 1f;
			EngineWorld.Reset();
			EngineWorld.sceneBuilt = go => typeof(Player.SceneSetup).GetMethod(go.name)?.Invoke(null, new object[] { go });
			EngineWorld.RunStartupMethods(scene);
			EngineWorld.Step();
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// The key stays down for at least one frame, plus holdFor seconds when positive; the final
		/// Step lets the release be seen. A Press therefore always advances two steps.
		/// </summary>
		static void Press(KeyCode key, float holdFor = 0f)
		{
			Input.Press(key);
			EngineWorld.Step();
			if (holdFor > 0f)
			{
				EngineWorld.RunFor(holdFor);
			}
			Input.Release(key);
			EngineWorld.Step();
		}

		/// <summary>
		/// clickedObject is set before the button goes down, so the press frame already knows the
		/// target.
		/// </summary>
		static void Click(Component target)
		{
			Input.clickedObject = target.gameObject;
			Input.Press(KeyCode.Mouse0);
			EngineWorld.Step();
			Input.Release(KeyCode.Mouse0);
			EngineWorld.Step();
		}

		/// <summary>
		/// Gives one press per argument plus one, with presses spaced exactly by each gap. Press
		/// already uses two steps, so only gap - 2 * step is run in between; for example Tap(0.5f,
		/// 0.5f, 0.5f) gives four presses 0.5 s apart.
		/// </summary>
		static void Tap(params float[] gaps)
		{
			Press(KeyCode.Space);
			foreach (float gap in gaps)
			{
				EngineWorld.RunFor(gap - 2 * EngineWorld.step);
				Press(KeyCode.Space);
			}
		}

		[Fact]
		public void IanDesktop_EvenTapsLogInAndTheDockOpensAndClosesTheTapGame()
		{
			FreshUserData();
			var desktop = Start<scnIanDesktop>("scnIanDesktop");
			Assert.True(desktop.lockScreen.gameObject.activeSelf);
			// The first press and the 1.5 s wait come before the timed taps; the login result is
			// only checked after the extra 3.5 s run.
			Press(KeyCode.Space);
			EngineWorld.RunFor(1.5f);
			Tap(0.5f, 0.5f, 0.5f);
			EngineWorld.RunFor(3.5f);
			Assert.True(Persistence.GetIanDesktopLogin());
			Assert.False(desktop.lockScreen.gameObject.activeSelf);
			Assert.True(desktop.desktopScreen.gameObject.activeSelf);

			// RightArrow should move the selection marker onto the second program button; Space
			// then opens that program, and after 0.6 s both its screen and the program bar are
			// expected to be shown.
			Press(KeyCode.RightArrow);
			Assert.Equal(desktop.programButtons[1].transform.localPosition, desktop.currentProgramSelected.localPosition);
			Press(KeyCode.Space);
			EngineWorld.RunFor(0.6f);
			Assert.True(desktop.tempresScreen.gameObject.activeSelf);
			Assert.True(desktop.programBar.activeSelf);
			Press(KeyCode.Escape);
			EngineWorld.RunFor(0.6f);
			Assert.False(desktop.tempresScreen.gameObject.activeSelf);
			Assert.True(desktop.desktopBar.activeSelf);
		}

		[Fact]
		public void IanDesktop_UnevenTapsStayLockedAndCancelLeavesForTheLevelSelect()
		{
			FreshUserData();
			var desktop = Start<scnIanDesktop>("scnIanDesktop");
			Press(KeyCode.Space);
			EngineWorld.RunFor(1.5f);
			// Same total time (1.5 s) as the even pattern, but the gaps differ, so the lock screen
			// must stay and no login is saved.
			Tap(0.3f, 0.9f, 0.3f);
			EngineWorld.RunFor(3f);
			Assert.False(Persistence.GetIanDesktopLogin());
			Assert.True(desktop.lockScreen.gameObject.activeSelf);
			Assert.False(desktop.desktopScreen.gameObject.activeSelf);

			Press(KeyCode.Escape);
			EngineWorld.RunFor(1.2f);
			Assert.IsType<scnLevelSelect>(scnBase.instance);
		}

		[Fact]
		public void IanDesktop_ASavedLoginOpensOnTheDesktopAndTheClockShowsTheTime()
		{
			FreshUserData("{\"ianDesktopLogin\": true}");
			var desktop = Start<scnIanDesktop>("scnIanDesktop");
			Assert.False(desktop.lockScreen.gameObject.activeSelf);
			Assert.True(desktop.desktopScreen.gameObject.activeSelf);
			// Matches times such as "09:41 PM"; the separator may also be a colon wrapped in a
			// fully transparent color tag, which keeps the text the same width.
			Assert.Matches(@"^\d\d(:|<color=#00000000>:</color>)\d\d [AP]M$", desktop.GetComponentInChildren<TimeDisplay>().text.text);
		}

		/// <summary>
		/// Waits 1 s before clicking so the click lands after the fade-in; a click during the
		/// fade-in is ignored, as the test below checks.
		/// </summary>
		static scnSleevePaint OpenPlayer1()
		{
			var paint = Start<scnSleevePaint>("scnSleevePaint");
			EngineWorld.RunFor(1f);
			Click(paint.loadPlayer1Button);
			EngineWorld.RunFor(2f);
			return paint;
		}

		// Canvas (180, 98) is drawing pixel (6, 20); holding Space and Right for 0.25 s paints a line to about x 16.
		static void PaintLine(KeyCode direction, float seconds)
		{
			Input.Press(KeyCode.Space);
			Input.Press(direction);
			EngineWorld.RunFor(seconds);
			Input.Release(KeyCode.Space);
			Input.Release(direction);
			EngineWorld.Step();
		}

		static void MoveCrosshairTo(float canvasX, float canvasY)
		{
			// Maps a point on the 352 x 198 canvas to screen pixels; on a 704-pixel-wide screen
			// canvas x 180 becomes 360. The two steps let the crosshair follow the new mouse
			// position.
			Input.mousePosition = new Vector3(canvasX * Screen.width / 352f, canvasY * Screen.height / 198f, 0f);
			EngineWorld.RunFor(2 * EngineWorld.step);
		}

		[Fact]
		public void SleevePaint_PaintsSavesAPngAndLoadsItBackIntoThePreview()
		{
			FreshUserData();
			var paint = OpenPlayer1();
			MoveCrosshairTo(180f, 98f);
			PaintLine(KeyCode.RightArrow, 0.25f);
			// The stroke above is black; the color and tool clicks before saving are what make the
			// saved player 1 sleeve use sleeveColors[1].
			Click(paint.colorButtons[1]);
			Click(paint.toolButtons[3]);
			Click(paint.colorButtons[1]);
			Click(paint.save);
			EngineWorld.RunFor(1.5f);
			Assert.IsType<scnLevelSelect>(scnBase.instance);

			var png = new Texture2D(2, 2);
			png.LoadImage(File.ReadAllBytes(Path.Combine("UserData", "armSkinP1.png")));
			// The PNG is 524 x 40; pixel (10, 20) lies on the stroke and (10, 25) beside it, so it
			// must stay transparent.
			Assert.Equal((524, 40), (png.width, png.height));
			Assert.Equal(Color.black, png.GetPixel(10, 20));
			Assert.Equal(0f, png.GetPixel(10, 25).a);

			paint = Start<scnSleevePaint>("scnSleevePaint");
			Assert.Equal(Color.black, Persistence.skins[0, 0].drawing.GetPixel(10, 20));
			// Compared as hex strings, so small float differences left after saving and loading do
			// not fail the check; player 2 never changed and keeps sleeveColors[0].
			Assert.Equal(RDConstants.data.sleeveColors[1].ToHex(), paint.loadPlayer1Preview.sleeve.color.ToHex());
			Assert.Equal(RDConstants.data.sleeveColors[0], paint.loadPlayer2Preview.sleeve.color);
		}

		[Fact]
		public void SleevePaint_UndoSwapsAStrokeAndBringsBackAClearedDrawing()
		{
			FreshUserData();
			var paint = OpenPlayer1();
			MoveCrosshairTo(180f, 98f);
			PaintLine(KeyCode.RightArrow, 0.25f);
			Click(paint.colorButtons[1]);
			// After the color click this second, red stroke starts at the end of the first one and
			// runs down, covering texture pixel (16, 18).
			PaintLine(KeyCode.DownArrow, 0.1f);
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));

			// Z swaps the last stroke: the first press removes the red stroke and leaves the black
			// one, the second press puts the red one back.
			Press(KeyCode.Z);
			Assert.Equal(0f, paint.texture.GetPixel(16, 18).a);
			Assert.Equal(Color.black, paint.texture.GetPixel(10, 20));
			Press(KeyCode.Z);
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));

			MoveCrosshairTo(180f, 190f);
			// Clear all empties the texture, and one undo restores both strokes at once.
			Click(paint.clearAll);
			Assert.Equal(0f, paint.texture.GetPixel(10, 20).a);
			Press(KeyCode.Z);
			Assert.Equal(Color.black, paint.texture.GetPixel(10, 20));
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));
		}

		[Fact]
		public void SleevePaint_ALoadClickDuringTheFadeInIsIgnoredAndASecondClickAddsNoSecondUndoListener()
		{
			FreshUserData();
			var paint = Start<scnSleevePaint>("scnSleevePaint");
			// This click comes before the fade-in ends, and the splash still being shown after 1.5
			// s proves it did nothing.
			Click(paint.loadPlayer1Button);
			EngineWorld.RunFor(1.5f);
			Assert.True(paint.splash.activeSelf);
			Click(paint.loadPlayer1Button);
			Click(paint.loadPlayer1Button);
			EngineWorld.RunFor(2f);
			MoveCrosshairTo(180f, 98f);
			PaintLine(KeyCode.RightArrow, 0.25f);
			MoveCrosshairTo(180f, 190f);
			// A single undo must leave the stroke removed. Because undo swaps, a second registered
			// listener would run it twice and bring the stroke back.
			Click(paint.undoRedo);
			Assert.Equal(0f, paint.texture.GetPixel(10, 20).a);
		}

		[Fact]
		public void LevelSelect_PanelShowsTheLevelMovesBetweenOptionsAndStartsTheLevelAtTheChosenSpeed()
		{
			// A saved rank of "A" for this level makes the panel show the rank image, the star and
			// the speed row.
			FreshUserData("{\"rank.InsomniacHard\": \"A\"}");
			var monitor = Start<scnLevelSelect>("scnLevelSelect").heartMonitor;
			EngineWorld.RunFor(1f);
			Assert.Equal("Insomniac Hard", monitor.levelName.text);
			Assert.Equal("Ian", monitor.characterName.text);
			Assert.Equal("rankA", monitor.rankRawImage.texture.name);
			Assert.True(monitor.star.activeSelf);
			Assert.Contains(monitor.creditsContainer.GetComponentsInChildren<Text>(), t => t.text == "Music by A Guest");
			Assert.True(monitor.speed.gameObject.activeSelf);

			Press(KeyCode.DownArrow);
			// DownArrow moves to the speed row and RightArrow to speed option 2; a second
			// RightArrow keeps option 2, so the options stop at the end instead of wrapping.
			Press(KeyCode.RightArrow);
			Assert.True(monitor.speedSettings[2].phoneScreen.activeSelf);
			Press(KeyCode.RightArrow);
			Assert.True(monitor.speedSettings[2].phoneScreen.activeSelf);
			Press(KeyCode.UpArrow);
			// The level speed and identifier are checked one frame after Space goes down, before
			// release; the test expects option 2 to start the level at 0.75.
			Input.Press(KeyCode.Space);
			EngineWorld.Step();
			Assert.Equal(0.75f, scnGame.levelSpeed);
			Assert.Equal("InsomniacHard", scnGame.internalIdentifier);
			Input.Release(KeyCode.Space);
			Assert.Equal("scnGame", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void LevelSelect_TwoPlayersChosenOnStartGiveTheBuiltInLevelsSecondRowToP2()
		{
			FreshUserData();
			Start<scnLevelSelect>("scnLevelSelect");
			EngineWorld.RunFor(1f);
			Press(KeyCode.RightArrow);
			// On the start screen RightArrow turns two-player mode on; the level's rows are then
			// expected to go to P1 and P2 in order.
			Assert.True(GC.twoPlayerMode);
			Press(KeyCode.Space);
			EngineWorld.RunFor(1f);
			Assert.Equal(new[] { RDPlayer.P1, RDPlayer.P2 }, scnGame.instance.rows.Select(r => r.GetCurrentPlayer()).ToArray());
			// The static flag is set back by hand because Start does not reset it, and it would
			// otherwise carry into later tests.
			GC.twoPlayerMode = false;
		}

		[Fact]
		public void SmallComponents_StarsAndLetterWaveFollowTheirSources()
		{
			EngineWorld.Reset();
			var canvas = new GameObject("canvas", typeof(RectTransform));
			// Puts each component on its own RectTransform object under the shared canvas.
			T Add<T>(string name) where T : Component
			{
				var go = new GameObject(name, typeof(RectTransform));
				go.transform.SetParent(canvas.transform);
				return go.AddComponent<T>();
			}
			var stars = Add<StarSlider>("stars");
			stars.slider = Add<Slider>("slider");
			stars.stars = new System.Collections.Generic.List<Image> { Add<Image>("s0"), Add<Image>("s1"), Add<Image>("s2"), Add<Image>("s3") };
			stars.emptyStar = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			stars.halfStar = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			stars.fullStar = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			// 0.6 of four stars is 2.4; the expected sprites (full, full, half, empty) and the
			// "2.5" text show it rounds to the nearest half star.
			stars.slider.value = 0.6f;
			Text waving = Add<Text>("waving");
			waving.gameObject.AddComponent<LetterMovement>();
			var letters = waving.gameObject.AddComponent<LetterMovementController>();
			letters.letterWaveFrequency = 1f;
			letters.letterWaveHeight = 2f;
			EngineWorld.RunFor(0.5f);
			// Wave movement is added for character 3 after 0.5 s have run; with frequency 1 and
			// height 2 its y offset should equal 2 * sin(unscaled time), checked to three
			// decimals.
			letters.AddCharIndex(3, LetterMovementType.Wave, new[] { 1f, 1f });
			EngineWorld.Step();

			Assert.Equal(new[] { stars.fullStar, stars.fullStar, stars.halfStar, stars.emptyStar }, stars.stars.ConvertAll(i => i.sprite));
			Assert.Equal("2.5", stars.NumberOfStars());
			Assert.Equal(2f * Mathf.Sin(Time.unscaledTime), letters.charOffsets[3].y, 3);
		}

		[Fact]
		public void LevelSelect_AnUnplayedLevelHasNoRankAndNoSpeedRow()
		{
			FreshUserData();
			var monitor = Start<scnLevelSelect>("scnLevelSelect").heartMonitor;
			EngineWorld.RunFor(1f);
			Assert.False(monitor.rankContainer.activeSelf);
			Assert.False(monitor.speed.gameObject.activeSelf);
			// With no saved rank the rank block and the speed row are hidden, and only the
			// description is shown.
			Assert.Equal("Ian can't sleep. Keep him on the beat.", monitor.descriptionPixel.text);
		}

		[Fact]
		public void SmallComponents_RoomIconBarsDesktopTextAndOutlineCopies()
		{
			EngineWorld.Reset();
			var icon = new GameObject("icon").AddComponent<RoomTransitionIcon>();
			icon.bars = new RectTransform[3];
			for (int i = 0; i < 3; i++)
			{
				icon.bars[i] = new GameObject("bar" + i, typeof(RectTransform)).GetComponent<RectTransform>();
				// Starting bar heights are 2, 6 and 10.
				icon.bars[i].sizeDelta = new Vector2(1f, 2f + 4f * i);
			}
			float[] Heights() => Array.ConvertAll(icon.bars, b => b.sizeDelta.y);
			// Hide at 0.5 gives 6, 4 and 2, KeepVisible sets every bar to the tallest height (10)
			// and KeepHidden to the shortest (2).
			icon.Show(RoomTransitionType.Hide, 0.5f);
			Assert.Equal(new[] { 6f, 4f, 2f }, Heights());
			icon.Show(RoomTransitionType.KeepVisible);
			Assert.Equal(new[] { 10f, 10f, 10f }, Heights());
			icon.Show(RoomTransitionType.KeepHidden);
			Assert.Equal(new[] { 2f, 2f, 2f }, Heights());

			var label = new GameObject("label").AddComponent<Text>();
			var textSwitch = label.gameObject.AddComponent<scrTextMobileDesktopSwitch>();
			textSwitch.mobileText = "tap";
			textSwitch.desktopText = "press";
			EngineWorld.Step();
			// In this run the switch picks the desktop text.
			Assert.Equal("press", label.text);

			var eight = new GameObject("eight").AddComponent<EightSidedOutline>();
			var four = new GameObject("four").AddComponent<FourSidedOutline>();
			eight.effectDistance = 1000f;
			four.effectDistance = new Vector2(2f, 3f);
			four.effectColor = new Color(1f, 0f, 0f, 0.5f);
			var vertex = new UIVertex { position = Vector3.zero, color = new Color32(9, 9, 9, 255) };
			// Feeds one triangle of three equal vertices through the effect and returns the
			// result.
			VertexHelper Mesh(BaseMeshEffect effect)
			{
				var vh = new VertexHelper();
				vh.AddUIVertexTriangleStream(new System.Collections.Generic.List<UIVertex> { vertex, vertex, vertex });
				effect.ModifyMesh(vh);
				return vh;
			}
			var verts = new System.Collections.Generic.List<UIVertex>();
			Mesh(eight).GetUIVertexStream(verts);
			// Eight offset copies of the triangle plus the original make 27 vertices. The distance
			// of 1000 shows up as 600, so offsets are clamped, and the last three vertices are the
			// unshifted original.
			Assert.Equal(27, verts.Count);
			Assert.Equal(new Vector3(600f, 0f, 0f), verts[0].position);
			Assert.Equal(new Vector3(-600f, -600f, 0f), verts[23].position);
			Assert.Equal(vertex.position, verts[26].position);
			Mesh(four).GetUIVertexStream(verts);
			// Four copies plus the original make 15 vertices. The fourth copy, at index 9, is
			// shifted 3 down and takes the effect color, with alpha 0.5 stored as 128; the
			// original keeps its own color.
			Assert.Equal(15, verts.Count);
			Assert.Equal(new Vector3(0f, -3f, 0f), verts[9].position);
			Assert.Equal(new Color32(255, 0, 0, 128), verts[9].color);
			Assert.Equal(vertex.color, verts[14].color);
			eight.enabled = false;
			Mesh(eight).GetUIVertexStream(verts);
			// A disabled effect leaves only the original three vertices.
			Assert.Equal(3, verts.Count);
		}

		[Fact]
		public void CreditsAndSurvey_PressesTurnThePagesAndTheSurveySendsOnlyWithCommentsThenGoesBack()
		{
			FreshUserData();
			var credits = Start<SimpleCredits>("SimpleCredits");
			Assert.Equal("credits0", credits.image.sprite.name);
			Press(KeyCode.Space);
			Press(KeyCode.Space);
			Assert.Equal("credits2", credits.image.sprite.name);
			// Each page turn plays a hammer sound, so two presses leave two sndHammer sources; the
			// third press finishes the credits.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.name == "sndHammer"));
			Assert.False(credits.finished);
			Press(KeyCode.Space);
			Assert.True(credits.finished);

			var survey = Start<Survey>("Survey");
			string log = PlayLevelTests.Log(() =>
			{
				// Sending with empty comments twice does nothing except show the "<- here" hint,
				// and the button stays usable.
				Click(survey.sendButton);
				Click(survey.sendButton);
				Assert.Equal("<- here", survey.commentsPlaceholder.text);
				Assert.True(survey.sendButton.interactable);
				Click(survey.commentsInputField);
				Input.inputString = "fun";
				EngineWorld.Step();
				Click(survey.sendButton);
			});
			// Only the send with comments is logged; unset rating and difficulty appear as "didn't
			// vote", and afterwards the button is disabled.
			Assert.Contains("[Log] sent :\nversion: " + GC.VersionText + ", rating: didn't vote, difficulty: didn't vote, comments: fun, email: ", log);
			Assert.False(survey.sendButton.interactable);
			// The back button leads to the logo scene.
			Click(GameObject.Find("Survey/backButton").transform);
			Assert.Equal("scnLogo", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void SmallComponents_EachStartsFromItsSceneAndShowsWhatItDrives()
		{
			FreshUserData();
			string log = PlayLevelTests.Log(() =>
			{
				var textSwitch = Start<TextSwitch>("TextSwitch");
				Press(KeyCode.RightArrow);
				Assert.Equal("<color=#22B14CFF>< </color>Hard<color=#22B14CFF> ></color>", textSwitch.GetComponent<TextMesh>().text);
				Assert.Equal("Press Space", Start<scrTextBehind>("scrTextBehind").GetComponent<Text>().text);
				Assert.Equal("Press Space", Start<scrTextMobileDesktopSwitch>("scrTextMobileDesktopSwitch").GetComponent<Text>().text);
				Assert.Equal(272f, Start<UIClampWidth>("UIClampWidth").GetComponent<RectTransform>().sizeDelta.x);
				Start<LetterMovementController>("LetterMovementController");
				Start<LetterMovementTMP>("LetterMovementTMP");
				EngineWorld.Step();

				Start<TMPTextHyperlinks>("TMPTextHyperlinks");
				// The click at this mouse position must hit the link in the hyperlinks scene; the
				// OpenURL line is checked in the log after the whole run.
				Input.mousePosition = new Vector3(965f, 530f, 0f);
				Press(KeyCode.Mouse0);
				var spawner = Start<RequirementsVisualizerSpawner>("RequirementsVisualizerSpawner");
				Click(spawner.GetComponentInChildren<Button>());
				Assert.True(spawner.requirementsVisualizer.gameObject.activeSelf);
				Assert.Equal(new Vector2(60f, 0f), spawner.GetComponentInChildren<Button>().GetComponent<RectTransform>().anchoredPosition);

				var transition = Start<RDGameTransition>("RDGameTransition");
				// The scene's transition grid has 23 x 13 pieces; the last piece sits at (168, 88)
				// and has four frames (end index 3).
				Assert.Equal((23, 13), (transition.transitionPieceArray.GetLength(0), transition.transitionPieceArray.GetLength(1)));
				Assert.Equal(new Vector3(168f, 88f, 0f), transition.transitionPieceArray[22, 12].transform.position);
				Assert.Equal(3, transition.transitionPieceArray[22, 12].sheetEndPos);
			});
			Assert.Contains("[Log] OpenURL https://example.org", log);
			// Besides the checked values, none of these scenes may log an exception while starting
			// or stepping.
			Assert.DoesNotContain("[Exception]", log);
		}

		[Fact]
		public void SmallComponents_TutorialNotesAndWaveformFollowTheirData()
		{
			EngineWorld.Reset();
			var tutorial = new GameObject("tutorial").AddComponent<RDTutorial>();
			tutorial.notesTr = new GameObject("notes").transform;
			tutorial.notes = tutorial.notesTr.gameObject.AddComponent<tk2dTiledSprite>();
			EngineWorld.Step();
			EngineWorld.RunFor(1.5f);
			tutorial.SetNotesColor(Color.red);
			// After 1.5 s the notes sit within 5 units of the origin and have moved the same
			// amount in x and y.
			Assert.InRange(tutorial.notesTr.localPosition.x, -5f, 5f);
			Assert.Equal(tutorial.notesTr.localPosition.x, tutorial.notesTr.localPosition.y);
			Assert.Equal(Color.red, tutorial.notes.color);

			GC.levelEditor_streamMP3Loading = false;
			var clip = AudioClip.Create("clip", 16384, 2, 44100, false);
			var samples = new float[16384 * 2];
			// Samples are interleaved by channel, so index 2 is channel 0 of frame 1; pixel (1, 0)
			// gets 0.5 in red and alpha from that -0.5 sample, and pixel (0, 0) stays fully
			// transparent.
			samples[2] = -0.5f;
			clip.SetData(samples, 0);
			Texture2D wave = AudioSamplesToTexture.AudioClipToTexture(clip);
			Assert.Equal(0.5f, wave.GetPixel(1, 0).r, 2);
			Assert.Equal(0.5f, wave.GetPixel(1, 0).a, 2);
			Assert.Equal(new Color(0f, 0f, 0f, 0f), wave.GetPixel(0, 0));
		}

		[Fact]
		public void SmallComponents_RequirementHelpersOpenTheVisualizerAndTheRowEntranceGrowsIn()
		{
			EngineWorld.Reset();
			var panel = new GameObject("panel", typeof(RectTransform));
			panel.transform.position = new Vector3(5f, 6f, 0f);
			var spawner = panel.AddComponent<RequirementsVisualizerSpawner>();
			spawner.requirementsVisualizer = new GameObject("visualizer").AddComponent<LevelConditionVisualizer>();
			spawner.requirementsVisualizer.gameObject.SetActive(false);
			spawner.levelErrorContainer = new GameObject("errors").AddComponent<LevelErrorContainer>();
			SettingErrorLocalization Error(int setting, params bool[] recommended)
			{
				var error = new SettingErrorLocalization { settingName = (LevelSettingName)setting };
				foreach (bool r in recommended)
				{
					error.errors.Add(new SettingCondition { recommended = r });
				}
				return error;
			}
			// Setting 1 has three conditions and setting 2 has one, but only setting 1 is in the
			// spawner's list.
			spawner.levelErrorContainer.showableErrors.Add(Error(1, true, false, true));
			spawner.levelErrorContainer.showableErrors.Add(Error(2, true));
			spawner.settings = new System.Collections.Generic.List<LevelSettingName> { (LevelSettingName)1 };
			spawner.levelSettingsHelper = new GameObject("helper", typeof(RectTransform), typeof(Button));
			spawner.helperPosition = new Vector2(3f, 4f);
			EngineWorld.Step();
			Button[] helpers = panel.GetComponentsInChildren<Button>();
			// After the first step two buttons are found under the panel, and the second is placed
			// at helperPosition.
			Assert.Equal(2, helpers.Length);
			Assert.Equal(new Vector2(3f, 4f), helpers[1].GetComponent<RectTransform>().anchoredPosition);
			Click(helpers[1]);
			Assert.True(spawner.requirementsVisualizer.gameObject.activeSelf);
			// Clicking it opens the visualizer with the spawner's own list, the same reference, at
			// the panel's position.
			Assert.Same(spawner.settings, spawner.requirementsVisualizer.settings);
			Assert.Equal(panel.transform.position, spawner.requirementsVisualizer.transform.position);

			var entrance = new GameObject("entrance").AddComponent<RowEntranceTest.RowEntranceTest>();
			entrance.lineEntrance = new GameObject("line").AddComponent<RDWaveRenderer_Pulse>();
			entrance.lineEntrance.material = new Material((Shader)null);
			entrance.lineEntrance.gameObject.SetActive(false);
			entrance.heart = new GameObject("heart").transform;
			entrance.duration = 1f;
			entrance.heartScale.from = 0.5f;
			entrance.length.to = 0.5f;
			entrance.length.extraDuration = 1f;
			EngineWorld.Step();
			// Duration is 1 s and the length part runs 1 s longer. At 1.2 s the line is shown at
			// width 282, centred at 141 so it starts at x 0, and the sine width is still growing.
			EngineWorld.RunFor(1.2f);
			Assert.True(entrance.lineEntrance.gameObject.activeSelf && entrance.lineEntrance.visible);
			Assert.Equal(282f, entrance.lineEntrance.transform.localScale.x, 2);
			Assert.Equal(141f, entrance.lineEntrance.transform.localPosition.x, 2);
			Assert.Equal(282f, entrance.lineEntrance.material.GetFloat(RDWaveRenderer.canvasWidthID), 2);
			Assert.Equal(0f, entrance.heart.localPosition.x, 2);
			Assert.InRange(entrance.lineEntrance.material.GetVector(RDWaveRenderer.sineWidthID).x, 1f, 140f);
			EngineWorld.RunFor(1f);
			// One second later the sine width is 141, half the 282 width.
			Assert.Equal(141f, entrance.lineEntrance.material.GetVector(RDWaveRenderer.sineWidthID).x, 2);
		}

		[Fact]
		public void GameTransition_TilesTurnThroughTheirFramesInRingsFromTheSelectedItem()
		{
			FreshUserData();
			var levelSelect = Start<scnLevelSelect>("scnLevelSelect");
			var camera = new GameObject("transitionCamera").AddComponent<Camera>();
			// An orthographic size of 24 with aspect 1 gives the camera a 48 x 48 view; the
			// transition makes a 4 x 4 grid for it and moves to (-32, -32).
			camera.orthographicSize = 24f;
			camera.aspect = 1f;
			var collection = new GameObject("collection").AddComponent<tk2dSpriteCollectionData>();
			collection.spriteDefinitions = Array.ConvertAll(new[] { "wipe/0", "wipe/1", "wipe/2", "wipe/3", "other/0" }, n => new tk2dSpriteDefinition { name = n });
			var prefab = new GameObject("piece");
			prefab.AddComponent<tk2dSprite>().Collection = collection;
			prefab.AddComponent<RDTransitionPiece>();
			var transition = new GameObject("transition").AddComponent<RDGameTransition>();
			transition.transform.SetParent(camera.transform);
			transition.transitionPiecePrefab = prefab;
			transition.layerTimeDelay = 0.1f;
			transition.pieceTransitionDuration = 0.3f;
			EngineWorld.Step();
			// Only the four "wipe/" frames count for the pieces, so each ends at frame index 3.
			transition.spriteName = "wipe";
			RDTransitionPiece[,] pieces = transition.transitionPieceArray;
			Assert.Equal(16, pieces.Length);
			Assert.Equal(3, pieces[3, 3].sheetEndPos);
			Assert.Equal(new Vector3(-32f, -32f, 0f), transition.transform.position);

			var selected = new GameObject("selected").AddComponent<SelectableEntity>();
			// The selected item sits 24 units left of and below the level-select camera centre, so
			// the rings start at piece [0, 0].
			selected.transform.position = levelSelect.mainCamera.transform.position - new Vector3(24f, 24f, 0f);
			transition.PlayTransition(selected);
			Assert.Equal(1.1f, transition.transitionDuration, 3);
			EngineWorld.RunFor(0.25f);
			// At 0.25 s frames fall with distance from the start: [0, 0] is on frame 2, [1, 1] on
			// frame 1 and [3, 3] has not started.
			Assert.Equal(2, pieces[0, 0].sprite.spriteId);
			Assert.Equal(1, pieces[1, 1].sprite.spriteId);
			Assert.Equal(0, pieces[3, 3].sprite.spriteId);
			EngineWorld.RunFor(0.5f);
			Assert.All(pieces.Cast<RDTransitionPiece>(), p => Assert.Equal(3, p.sprite.spriteId));
			// Playing in reverse takes every piece back to frame 0 within 0.75 s.
			transition.PlayTransition(selected, true);
			EngineWorld.RunFor(0.75f);
			Assert.All(pieces.Cast<RDTransitionPiece>(), p => Assert.Equal(0, p.sprite.spriteId));
		}

		[Fact]
		public void TextSwitch_ArrowsWrapThroughTheOptionsAndAPressConfirmsTheCurrentOne()
		{
			EngineWorld.Reset();
			var textSwitch = new GameObject("switch", typeof(TextMesh), typeof(MeshRenderer)).AddComponent<TextSwitch>();
			textSwitch.options = new[] { "Easy", "Hard", "挑战" };
			int confirmed = -1;
			// The callback records the index passed on confirm; -1 means no confirm yet.
			textSwitch.optionSelected = option => confirmed = option;
			EngineWorld.Step();
			TextMesh mesh = textSwitch.GetComponent<TextMesh>();
			Assert.Equal("<color=#22B14CFF>< </color>Easy<color=#22B14CFF> ></color>", mesh.text);
			Assert.Equal(15f, mesh.characterSize);
			// LeftArrow from option 0 wraps to the last option, and RightArrow from there wraps
			// back to 0.
			Press(KeyCode.LeftArrow);
			Assert.Equal(2, textSwitch.currentOption);
			// For the Chinese option the arrows are padded with full-width spaces and the switch
			// changes to the traditional Chinese font, with the renderer using that font's
			// material.
			Assert.Equal("<color=#22B14CFF><　</color>挑战<color=#22B14CFF>　></color>", mesh.text);
			Assert.Same(RDConstants.data.chineseTradFontPack.font, mesh.font);
			Assert.Same(mesh.font.material, textSwitch.GetComponent<Renderer>().material);
			Press(KeyCode.RightArrow);
			Assert.Equal(0, textSwitch.currentOption);
			// Arrow presses never confirm; only Space sends the current index to optionSelected.
			Assert.Equal(-1, confirmed);
			Press(KeyCode.Space);
			Assert.Equal(0, confirmed);
		}
	}
}
