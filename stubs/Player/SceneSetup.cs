// The player's scene setups beyond blanks: one public static method to a scene, named after it, taking the scene's GameObject.
// It runs after the blank placeholders are made and before Awake.
using UnityEngine;

namespace Player
{
	public static class SceneSetup
	{
		// The game: the game manager, the conductor and the screen effects control, each a child with its blanks as the scene file has it.
		public static void scnGame(GameObject scene)
		{
			foreach (System.Type type in new[] { typeof(scrGameManager), typeof(scrConductor), typeof(scrVfxControl) })
			{
				var prefab = new GameObject(type.Name, type);
				EngineWorld.Blanks(prefab);
				Object.Instantiate(prefab, scene.transform).name = type.Name;
			}
		}

		// The title's first-time setup menu belongs to no level select: the blank one would run as a second scene.
		public static void scnLogo(GameObject scene)
		{
			RDPauseMenu menu = scene.GetComponent<global::scnLogo>().firstTimeSetupMenu;
			Object.DestroyImmediate(menu.levelSelect.gameObject);
			menu.levelSelect = null;
		}

		// The desktop: a conductor, three dock buttons (stacker, tap game, store page), four tap bars in the tap window,
		// a clock on the desktop, and the managers pointing back at this desktop instead of blank second ones.
		public static void scnIanDesktop(GameObject scene)
		{
			var desktop = scene.GetComponent<global::scnIanDesktop>();
			new GameObject("conductor").AddComponent<scrConductor>().transform.SetParent(scene.transform);
			foreach (MonoBehaviour manager in new MonoBehaviour[] { desktop.tempresManager, desktop.stackerManager })
			{
				Object.DestroyImmediate(manager.transform.Find("ianDesktop").gameObject);
			}
			desktop.tempresManager.ianDesktop = desktop;
			desktop.stackerManager.ianDesktop = desktop;
			desktop.welcomeLayer.gameObject.AddComponent<CanvasGroup>();
			desktop.tempresManager.transform.SetParent(desktop.tempresScreen);
			desktop.tempresBG.SetParent(desktop.tempresScreen);
			desktop.stackerManager.transform.SetParent(desktop.stackerScreen);
			UnityEngine.Events.UnityAction[] opens = { desktop.OpenStacker, desktop.OpenTempres, desktop.OpenAdofai };
			string[] names = { "stacker", "tempres", "adofai" };
			desktop.programButtons = new UnityEngine.UI.Button[3];
			for (int i = 0; i < 3; i++)
			{
				var button = new GameObject(names[i], typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<UnityEngine.UI.Button>();
				button.transform.SetParent(desktop.desktopScreen);
				button.transform.localPosition = new Vector3(-40f + 40f * i, -80f, 0f);
				button.onClick.AddListener(opens[i]);
				desktop.programButtons[i] = button;
			}
			TempresManager tempres = desktop.tempresManager;
			tempres.bars = new Bar[4];
			for (int i = 0; i < 4; i++)
			{
				tempres.bars[i] = new GameObject("bar" + i, typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<Bar>();
				tempres.bars[i].transform.SetParent(tempres.transform);
			}
			tempres.barSpacing = 12f;
			tempres.startSize = new Vector2(8f, 30f);
			tempres.startScaleTime = 0.5f;
			tempres.startScaleEase = tempres.changeColorEase = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			tempres.defaultColor = new Color(0.2f, 0.6f, 1f);
			var clock = new GameObject("clock", typeof(RectTransform)).AddComponent<UnityEngine.UI.Text>();
			clock.transform.SetParent(desktop.desktopScreen);
			clock.gameObject.AddComponent<TimeDisplay>().text = clock;
		}

		// The level select's detail panel: a canvas on the scene camera, the three speed slots (chili, normal, ice),
		// a guest row prefab, one start label, and the panel pointing back at this level select.
		public static void scnLevelSelect(GameObject scene)
		{
			var levelSelect = scene.GetComponent<global::scnLevelSelect>();
			HeartMonitor monitor = levelSelect.heartMonitor;
			Object.DestroyImmediate(monitor.levelSelect.gameObject);
			Object.DestroyImmediate(monitor.demoLevels.gameObject);
			monitor.levelSelect = levelSelect;
			monitor.gameObject.AddComponent<RectTransform>();
			monitor.gameObject.AddComponent<Canvas>().worldCamera = levelSelect.wrldCamera;
			levelSelect.wrldCamera.orthographicSize = 112.5f;
			var slots = new (HeartMonitor.LevelSpeed speed, float x)[] { (HeartMonitor.LevelSpeed.Chili, -20f), (HeartMonitor.LevelSpeed.Normal, 0f), (HeartMonitor.LevelSpeed.Ice, 20f) };
			monitor.speedSettings = new HeartMonitor.SpeedSetting[3];
			for (int i = 0; i < 3; i++)
			{
				var screen = new GameObject(slots[i].speed + "Screen");
				screen.transform.SetParent(monitor.speedContainer);
				screen.SetActive(false);
				monitor.speedSettings[i] = new HeartMonitor.SpeedSetting { name = slots[i].speed, discXPos = slots[i].x, phoneScreen = screen };
			}
			monitor.descriptionVector = new GameObject("descriptionVector", typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>();
			monitor.descriptionVector.transform.SetParent(monitor.transform);
			monitor.guestPrefab.AddComponent<HeartMonitorGuest>().label = monitor.guestPrefab.AddComponent<UnityEngine.UI.Text>();
			monitor.normalRankSprites = System.Array.ConvertAll(new[] { "F", "D", "C", "B", "A", "S" }, rank => new HeartMonitor.RankSprite { rank = rank, texture = new Texture2D(16, 16) { name = "rank" + rank } });
			Sprite start = Sprite.Create(new Texture2D(24, 8), new Rect(0f, 0f, 24f, 8f), new Vector2(0.5f, 0.5f));
			start.name = "start";
			RDConstants.data.startLocalizations = RDConstants.data.start2PLocalizations = new[] { new RDConstants.StartLocalization { language = SystemLanguage.English, sprite = start } };
		}

		// The sleeve painter: a conductor, a 352 x 198 canvas, the sleeve (524 x 40 pixels at 3 units each) in a 352 x 120
		// drawing area, the crosshair, the lightness slider's handle area, the tool, size, hand and colour buttons, and
		// four-colour palettes.
		public static void scnSleevePaint(GameObject scene)
		{
			var paint = scene.GetComponent<global::scnSleevePaint>();
			new GameObject("conductor").AddComponent<scrConductor>().transform.SetParent(scene.transform);
			T Make<T>(string name, Transform parent) where T : Component
			{
				var go = new GameObject(name, typeof(RectTransform));
				go.transform.SetParent(parent);
				return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
			}
			UnityEngine.UI.Button[] Buttons(string name, int count)
			{
				var container = Make<RectTransform>(name, scene.transform);
				var buttons = new UnityEngine.UI.Button[count];
				for (int i = 0; i < count; i++)
				{
					buttons[i] = Make<UnityEngine.UI.Image>(name + i, container).gameObject.AddComponent<UnityEngine.UI.Button>();
					buttons[i].transform.localPosition = new Vector3(20f * i, 0f, 0f);
				}
				return buttons;
			}
			paint.rtCanvas.sizeDelta = paint.crosshair.canvas.sizeDelta = new Vector2(352f, 198f);
			RectTransform drawingParent = Make<RectTransform>("drawing", scene.transform);
			drawingParent.sizeDelta = new Vector2(352f, 198f);
			paint.drawingArea.SetParent(drawingParent);
			paint.drawingArea.sizeDelta = new Vector2(352f, 120f);
			paint.sleeve.sizeDelta = new Vector2(1572f, 120f);
			paint.eightBitsAnimation.duration = 0.5f;
			SleevePaintCrosshair crosshair = paint.crosshair;
			crosshair.gameObject.AddComponent<RectTransform>();
			crosshair.gameObject.AddComponent<UnityEngine.UI.Image>().raycastTarget = false;
			crosshair.gameObject.SetActive(false);
			crosshair.rightLimit = crosshair.topLimit = -1f;
			crosshair.speed = 2f;
			crosshair.colorSpeed = 4f;
			crosshair.gamepadSpeedMultiplier = 1f;
			crosshair.purple = new Color(0.5f, 0f, 0.8f);
			crosshair.currentCamera = null;
			RectTransform handleArea = Make<RectTransform>("Handle Slide Area", paint.lightnessSlider.transform);
			handleArea.sizeDelta = new Vector2(50f, 6f);
			handleArea.anchoredPosition = new Vector2(1700f, 60f);
			paint.lightnessSlider.handleRect = Make<RectTransform>("Handle", handleArea);
			paint.toolButtons = Buttons("tools", 4);
			paint.sizeButtons = Buttons("sizes", 3);
			paint.handDetailButtons = Buttons("handDetails", 2);
			paint.colorButtons = Buttons("colors", 4);
			foreach (UnityEngine.UI.Button button in paint.colorButtons)
			{
				Make<UnityEngine.UI.Image>("border", button.transform);
			}
			paint.selectedColor = Color.yellow;
			paint.unselectedColor = Color.gray;
			RDConstants gc = RDConstants.data;
			gc.brushColors = new[] { Color.black, Color.red, new Color(0f, 0.5f, 1f), new Color(0f, 0.7f, 0.2f) };
			gc.sleeveColors = new[] { new Color(0.2f, 0.2f, 0.6f), new Color(0.6f, 0.1f, 0.1f), new Color(0.1f, 0.5f, 0.2f), Color.gray };
			gc.skinColors = new[] { new Color(1f, 0.85f, 0.7f), new Color(0.8f, 0.6f, 0.45f), new Color(0.55f, 0.38f, 0.26f), new Color(0.35f, 0.22f, 0.15f) };
			gc.nailColors = new[] { Color.white, Color.red, Color.black, new Color(1f, 0.5f, 0.8f) };
		}
	}
}
