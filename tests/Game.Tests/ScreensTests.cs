using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ScreensTests
	{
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

		static void Click(Component target)
		{
			Input.clickedObject = target.gameObject;
			Input.Press(KeyCode.Mouse0);
			EngineWorld.Step();
			Input.Release(KeyCode.Mouse0);
			EngineWorld.Step();
		}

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
			Press(KeyCode.Space);
			EngineWorld.RunFor(1.5f);
			Tap(0.5f, 0.5f, 0.5f);
			EngineWorld.RunFor(3.5f);
			Assert.True(Persistence.GetIanDesktopLogin());
			Assert.False(desktop.lockScreen.gameObject.activeSelf);
			Assert.True(desktop.desktopScreen.gameObject.activeSelf);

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
			Assert.Matches(@"^\d\d(:|<color=#00000000>:</color>)\d\d [AP]M$", desktop.GetComponentInChildren<TimeDisplay>().text.text);
		}

		static scnSleevePaint OpenPlayer1()
		{
			var paint = Start<scnSleevePaint>("scnSleevePaint");
			EngineWorld.RunFor(1f);
			Click(paint.loadPlayer1Button);
			EngineWorld.RunFor(1.5f);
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
			Click(paint.colorButtons[1]);
			Click(paint.toolButtons[3]);
			Click(paint.colorButtons[1]);
			Click(paint.save);
			EngineWorld.RunFor(1.5f);
			Assert.IsType<scnLevelSelect>(scnBase.instance);

			var png = new Texture2D(2, 2);
			png.LoadImage(File.ReadAllBytes(Path.Combine("UserData", "armSkinP1.png")));
			Assert.Equal((524, 40), (png.width, png.height));
			Assert.Equal(Color.black, png.GetPixel(10, 20));
			Assert.Equal(0f, png.GetPixel(10, 25).a);

			paint = Start<scnSleevePaint>("scnSleevePaint");
			Assert.Equal(Color.black, Persistence.skins[0, 0].drawing.GetPixel(10, 20));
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
			PaintLine(KeyCode.DownArrow, 0.1f);
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));

			Press(KeyCode.Z);
			Assert.Equal(0f, paint.texture.GetPixel(16, 18).a);
			Assert.Equal(Color.black, paint.texture.GetPixel(10, 20));
			Press(KeyCode.Z);
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));

			MoveCrosshairTo(180f, 190f);
			Click(paint.clearAll);
			Assert.Equal(0f, paint.texture.GetPixel(10, 20).a);
			Press(KeyCode.Z);
			Assert.Equal(Color.black, paint.texture.GetPixel(10, 20));
			Assert.Equal(Color.red, paint.texture.GetPixel(16, 18));
		}

		[Fact]
		public void LevelSelect_PanelShowsTheLevelMovesBetweenOptionsAndStartsTheLevelAtTheChosenSpeed()
		{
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
			Press(KeyCode.RightArrow);
			Assert.True(monitor.speedSettings[2].phoneScreen.activeSelf);
			Press(KeyCode.RightArrow);
			Assert.True(monitor.speedSettings[2].phoneScreen.activeSelf);
			Press(KeyCode.UpArrow);
			Input.Press(KeyCode.Space);
			EngineWorld.Step();
			Assert.Equal(0.75f, scnGame.levelSpeed);
			Assert.Equal("InsomniacHard", scnGame.internalIdentifier);
			Input.Release(KeyCode.Space);
			Assert.Equal("scnGame", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void SmallComponents_StarsTextCopyWidthClampAndLetterWaveFollowTheirSources()
		{
			EngineWorld.Reset();
			var canvas = new GameObject("canvas", typeof(RectTransform));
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
			stars.slider.value = 0.6f;
			var source = Add<Text>("source");
			var behind = Add<Text>("behind").gameObject.AddComponent<scrTextBehind>();
			behind.textToFollow = source;
			var clamp = Add<UIClampWidth>("clamp");
			clamp.canvasScaler = canvas.AddComponent<CanvasScaler>();
			clamp.minWidth = 100f;
			clamp.maxWidth = 300f;
			clamp.padding = 20f;
			Text waving = Add<Text>("waving");
			waving.gameObject.AddComponent<LetterMovement>();
			var letters = waving.gameObject.AddComponent<LetterMovementController>();
			letters.letterWaveFrequency = 1f;
			letters.letterWaveHeight = 2f;
			source.text = "copied";
			EngineWorld.RunFor(0.5f);
			letters.AddCharIndex(3, LetterMovementType.Wave, new[] { 1f, 1f });
			EngineWorld.Step();

			Assert.Equal(new[] { stars.fullStar, stars.fullStar, stars.halfStar, stars.emptyStar }, stars.stars.ConvertAll(i => i.sprite));
			Assert.Equal("2.5", stars.NumberOfStars());
			Assert.Equal("copied", behind.GetComponent<Text>().text);
			Assert.Equal(300f, clamp.GetComponent<RectTransform>().sizeDelta.x);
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
			Assert.Equal("Ian can't sleep. Keep him on the beat.", monitor.descriptionPixel.text);
		}
	}
}
