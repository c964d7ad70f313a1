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
			var game = scene.GetComponent<global::scnGame>();
			game.levelIsRestartable = game.levelIsQuittable = true;
			PauseMenu(game.pauseMenu, PauseModeName.Game);
			Rooms(scene.GetComponent<global::scnGame>(), scene.GetComponentInChildren<scrVfxControl>());
			Texts(scene.GetComponentInChildren<scrVfxControl>());
		}

		// The floating text prefab (a canvas with its outlined text), the scrolling text prefab (a text mesh), and the dialogue panel in the scene.
		static void Texts(scrVfxControl vfx)
		{
			var lyrics = new GameObject("Lyrics", typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler)).AddComponent<LyricsGame>();
			lyrics.textDisplay = new GameObject("textDisplay", typeof(UnityEngine.UI.FourSidedOutline)).AddComponent<UnityEngine.UI.Text>();
			lyrics.textDisplay.transform.SetParent(lyrics.transform);
			lyrics.transform.SetParent(vfx.transform);
			vfx.lyricsPrefab = lyrics.gameObject;
			vfx.scrollyTextPrefab = new GameObject("ScrollyText", typeof(MeshRenderer), typeof(TextMesh), typeof(RDScrollyText));
			vfx.scrollyTextPrefab.SetActive(false);
			scrGameManager gm = vfx.transform.parent.GetComponentInChildren<scrGameManager>();
			gm.inkDialogue = Object.Instantiate(gm.inkDialogue.gameObject, gm.transform).GetComponent<RDInk>();
			gm.inkDialogue.speakerText = new GameObject("speakerText").AddComponent<UnityEngine.UI.Text>();
			gm.inkDialogue.dialogueText = new GameObject("dialogueText").AddComponent<UnityEngine.UI.Text>();
			gm.inkDialogue.speakerText.transform.SetParent(gm.inkDialogue.transform);
			gm.inkDialogue.dialogueText.transform.SetParent(gm.inkDialogue.transform);
		}

		// A quad: a mesh with its renderer and a sprite, as the quad prefabs have it.
		static GameObject Quad(string name)
		{
			var quad = new GameObject(name, typeof(MeshRenderer), typeof(MeshFilter), typeof(tk2dSprite));
			quad.GetComponent<MeshFilter>().mesh = new Mesh();
			quad.AddComponent<scrQuad>().sprite = quad.GetComponent<tk2dSprite>();
			EngineWorld.Blanks(quad);
			return quad;
		}

		// Four rooms, each with its camera and overlays, the quad prefabs, and the HUD camera at the 352 x 198 canvas size.
		static void Rooms(global::scnGame game, scrVfxControl vfx)
		{
			vfx.quad = vfx.letterboxPrefab = vfx.matrixModePrefab = vfx.shadowModePrefab = Quad("quad");
			vfx.spotlightPrefab = Quad("spotlight");
			vfx.spotlightPrefab.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = new Texture2D(2, 1) };
			var prefab = new GameObject("Room").AddComponent<RDRoom>();
			T Child<T>(string name) where T : Component
			{
				var go = new GameObject(name);
				go.transform.SetParent(prefab.transform);
				return typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
			}
			prefab.camera = Child<Camera>("Camera");
			prefab.rdCamera = prefab.camera.gameObject.AddComponent<RoomCamera>();
			foreach (System.Type effect in new[] { typeof(VideoBloom), typeof(UnityStandardAssets.ImageEffects.ColorCorrectionCurves), typeof(CameraFilterPack_Color_Sepia), typeof(CameraFilterPack_TV_CompressionFX), typeof(RDHueShift), typeof(Animator), typeof(CameraFilterPack_Color_Chromatic_Aberration), typeof(CameraFilterPack_Blur_Radial_Fast) })
			{
				((Behaviour)prefab.camera.gameObject.AddComponent(effect)).enabled = false;
			}
			prefab.cameraContainer = Child<Transform>("cameraContainer");
			prefab.rowContainer = Child<Transform>("rowContainer");
			prefab.spriteContainer = Child<Transform>("spriteContainer");
			prefab.backgroundContainerWorldspace = Child<Transform>("backgroundContainerWorldspace");
			prefab.backgroundContainerCamera = Child<Transform>("backgroundContainerCamera");
			prefab.quadPrefab = vfx.quad;
			prefab.renderTextureQuadPrefab = Quad("renderTextureQuad");
			var opaque = new Material((Shader)null);
			opaque.SetFloat("_Opacity", 1f);
			prefab.renderTextureQuadPrefab.GetComponent<MeshRenderer>().sharedMaterial = opaque;
			prefab.overlay = Object.Instantiate(vfx.quad, prefab.transform).GetComponent<scrQuad>();
			prefab.backgroundOverlay = Object.Instantiate(vfx.quad, prefab.transform).GetComponent<scrQuad>();
			prefab.overlay.name = "overlay";
			prefab.backgroundOverlay.name = "backgroundOverlay";
			EngineWorld.Blanks(prefab.gameObject);
			game.rooms = new RDRoom[4];
			for (int i = 0; i < 4; i++)
			{
				game.rooms[i] = Object.Instantiate(prefab.gameObject, game.transform).GetComponent<RDRoom>();
			}
			scrGameManager gm = game.GetComponentInChildren<scrGameManager>();
			gm.parentContainer = new GameObject("parentContainer").transform;
			gm.parentContainer.SetParent(gm.transform);
			gm.hudCamera = new GameObject("hudCamera", typeof(Camera)).GetComponent<Camera>();
			gm.hudCamera.transform.SetParent(gm.transform);
			gm.hudRDCamera = gm.hudCamera.gameObject.AddComponent<RDCamera>();
			gm.hudCamera.orthographicSize = 99f;
			gm.hudCamera.aspect = 16f / 9f;
			foreach (System.Type effect in new[] { typeof(Animator), typeof(CameraFilterPack_Color_Chromatic_Aberration), typeof(CameraFilterPack_Blur_Radial_Fast), typeof(CameraFilterPack_Color_Invert) })
			{
				((Behaviour)gm.hudCamera.gameObject.AddComponent(effect)).enabled = false;
			}
			game.topCamera.gameObject.AddComponent<Camera>();
		}

		// The title's first-time setup menu belongs to no level select: the blank one would run as a second scene.
		public static void scnLogo(GameObject scene)
		{
			PauseMenu(scene.GetComponent<global::scnLogo>().firstTimeSetupMenu, PauseModeName.FirstTimeSetup);
		}

		// A pause menu: its modes and rows from Resources/PauseMenuData.json, a mode prefab whose containers, selector, title and
		// scrollbar are its own children, and the row, value arrows, category selector and separator prefabs. It belongs to no
		// level select: the blank one would run as a second scene.
		static void PauseMenu(RDPauseMenu menu, PauseModeName firstMode)
		{
			Object.DestroyImmediate(menu.levelSelect.gameObject);
			menu.levelSelect = null;
			menu.firstModeName = firstMode;
			Newtonsoft.Json.JsonConvert.PopulateObject(Resources.Load<TextAsset>("PauseMenuData").text, menu.pauseMenuData);
			T Make<T>(string name, Transform parent) where T : Component
			{
				var go = new GameObject(name, typeof(RectTransform));
				if (parent != null)
					go.transform.SetParent(parent, false);
				return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
			}
			PauseMenuMode mode = Make<PauseMenuMode>("mode", null);
			((RectTransform)mode.transform).sizeDelta = new Vector2(200f, 240f);
			mode.scrollRect = Make<UnityEngine.UI.ScrollRect>("scroll", mode.transform);
			mode.scrollRectContainer = Make<RectTransform>("scrollContent", mode.scrollRect.transform);
			mode.contentContainer = Make<RectTransform>("contents", mode.scrollRectContainer);
			mode.separatorContainer = Make<UnityEngine.UI.VerticalLayoutGroup>("separators", mode.scrollRectContainer).GetComponent<RectTransform>();
			mode.selectedContentImage = Make<UnityEngine.UI.Image>("selected", mode.scrollRectContainer);
			mode.selectedContent = mode.selectedContentImage.rectTransform;
			mode.titleText = Make<UnityEngine.UI.Text>("title", mode.transform);
			mode.verticalScrollbar = Make<UnityEngine.UI.Scrollbar>("scrollbar", mode.transform);
			var row = new GameObject("row", typeof(RectTransform));
			Make<UnityEngine.UI.Text>("label", row.transform);
			mode.contentPrefab = row;
			PauseModeContentArrows arrows = Make<PauseModeContentArrows>("arrows", null);
			arrows.valueText = Make<UnityEngine.UI.Text>("value", arrows.transform);
			Make<UnityEngine.UI.Image>("disabled", arrows.valueText.transform);
			mode.contentArrowsPrefab = arrows.gameObject;
			PauseModeCategorySelector selector = Make<PauseModeCategorySelector>("categories", null);
			selector.layoutRect = Make<RectTransform>("icons", selector.transform);
			mode.contentCategorySelectorPrefab = selector.gameObject;
			mode.separatorPrefab = new GameObject("separator", typeof(RectTransform));
			foreach (GameObject prefab in new[] { row, arrows.gameObject, selector.gameObject, mode.separatorPrefab, mode.gameObject })
				EngineWorld.Blanks(prefab);
			menu.modePrefab = mode;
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

		// The level editor: six tab sections (one timeline container each, one to a room on Rows and Sprites) with
		// their tab buttons, a clickable timeline grid, the bookmark and event control prefabs, and the game scene
		// the editor plays in, registered as the prefab "scnGame".
		public static void scnEditor(GameObject scene)
		{
			var editor = scene.GetComponent<RDLevelEditor.scnEditor>();
			RDLevelEditor.Timeline timeline = editor.timeline;
			editor.playPauseButton.AddComponent<UnityEngine.UI.Image>();
			editor.playPauseButton.AddComponent<UnityEngine.UI.Button>();
			timeline.cellWidth = 20;
			timeline.cellHeight = 14f;
			timeline.rowCellCount = 8;
			RectTransform content = timeline.scrollviewContent;
			var grid = new GameObject("grid", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(RDLevelEditor.TimelineEventTrigger));
			var gridRect = grid.GetComponent<RectTransform>();
			gridRect.SetParent(content, false);
			gridRect.pivot = new Vector2(0f, 1f);
			gridRect.anchoredPosition = new Vector2(0f, timeline.cellHeight);
			gridRect.sizeDelta = new Vector2(4000f, timeline.cellHeight * (timeline.rowCellCount + 1));
			timeline.bookmarksContainer.SetParent(content, false);
			Tab[] tabs = (Tab[])System.Enum.GetValues(typeof(Tab));
			RDLevelEditor.LevelEventType[] defaults = { RDLevelEditor.LevelEventType.PlaySong, RDLevelEditor.LevelEventType.AddClassicBeat, RDLevelEditor.LevelEventType.Flash, RDLevelEditor.LevelEventType.ShowRooms, RDLevelEditor.LevelEventType.Move, RDLevelEditor.LevelEventType.NewWindowDance };
			editor.tabSections = new RDLevelEditor.TabSection[tabs.Length];
			editor.inspectorPanelManager.eventListPanels = new GameObject[tabs.Length];
			foreach (Tab tab in tabs)
			{
				var section = new GameObject("tab" + tab).AddComponent(tab == Tab.Rows ? typeof(TabSection_Rows) : typeof(RDLevelEditor.TabSection)) as RDLevelEditor.TabSection;
				section.transform.SetParent(scene.transform, false);
				section.tab = tab;
				section.defaultEventType = defaults[(int)tab];
				int rooms = tab == Tab.Rows || tab == Tab.Sprites ? 4 : 1;
				section.container = new GameObject[rooms];
				for (int room = 0; room < rooms; room++)
				{
					var container = new GameObject(tab + (rooms > 1 ? "Room" + room : ""), typeof(RectTransform));
					container.transform.SetParent(content, false);
					section.container[room] = container;
				}
				section.containerTransform = section.container[0].transform;
				editor.tabSections[(int)tab] = section;
				editor.inspectorPanelManager.eventListPanels[(int)tab] = tab == Tab.Actions ? editor.actionEventPanel.gameObject : new GameObject("eventList" + tab, typeof(RDLevelEditor.SelectLevelEventPanel));
				var button = new GameObject(tab.ToString(), typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<UnityEngine.UI.Button>();
				button.transform.SetParent(editor.tabPanels, false);
				string show = "ShowTabSection_" + tab;
				button.onClick.AddListener(() => typeof(RDLevelEditor.scnEditor).GetMethod(show).Invoke(editor, null));
			}
			foreach (string id in new[] { "Action", "AddOneshotBeat", "SetRowXs", "Room", "ShowRooms", "RowAction", "FreeTimeBeat" })
			{
				var control = new GameObject("LevelEventControl_" + id, typeof(RectTransform), typeof(RDLevelEditor.LevelEventControl_Action));
				EngineWorld.Blanks(control);
				foreach (UnityEngine.UI.Graphic graphic in control.GetComponentsInChildren<UnityEngine.UI.Graphic>(true))
					graphic.raycastTarget = false;
				control.GetComponent<RDLevelEditor.LevelEventControl_Base>().border.SetActive(false);
				Resources.assets["LevelEventControl_" + id] = control;
			}
			var line = new GameObject("bookmarkLine", typeof(RectTransform), typeof(UnityEngine.UI.Image));
			line.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
			EngineWorld.Blanks(line);
			Object.DestroyImmediate(timeline.bookmarkLinePrefab);
			timeline.bookmarkLinePrefab = line;
			var bookmark = new GameObject("bookmark", typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<RDLevelEditor.tlBookmark>();
			bookmark.rt = bookmark.GetComponent<RectTransform>();
			bookmark.image = bookmark.GetComponent<UnityEngine.UI.Image>();
			bookmark.image.raycastTarget = false;
			bookmark.baseColors = new[] { Color.red, new Color(1f, 0.5f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f) };
			bookmark.highlightedColors = new[] { new Color(1f, 0.5f, 0.5f), new Color(1f, 0.8f, 0.5f), new Color(0.5f, 1f, 0.5f), new Color(0.5f, 0.5f, 1f) };
			EngineWorld.Blanks(bookmark.gameObject);
			Object.DestroyImmediate(timeline.bookmarkPrefab);
			timeline.bookmarkPrefab = bookmark.gameObject;
			var game = new GameObject("scnGame", typeof(global::scnGame));
			EngineWorld.Blanks(game);
			scnGame(game);
			EngineWorld.Blanks(game);
			Resources.assets["scnGame"] = game;
			MethodField(scene);
		}

		// The CallCustomMethod method field (the inspector panel builds none yet) with its autocomplete popup.
		static void MethodField(GameObject scene)
		{
			var field = new GameObject("methodField", typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<UnityEngine.UI.InputField>();
			field.transform.SetParent(scene.transform, false);
			var popup = new GameObject("methodAutocomplete", typeof(RectTransform));
			popup.SetActive(false);
			popup.transform.SetParent(scene.transform, false);
			var results = new GameObject("results", typeof(RectTransform));
			results.transform.SetParent(popup.transform, false);
			var result = new GameObject("result", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			result.transform.SetParent(popup.transform, false);
			new GameObject("Text", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(result.transform, false);
			var autocomplete = popup.AddComponent<MethodAutocompleteUI>();
			autocomplete.resultsContainer = results.GetComponent<RectTransform>();
			autocomplete.resultPrefab = result;
			popup.SetActive(true);
			field.onValueChanged.AddListener(text => autocomplete.Search(field, text));
		}
	}
}
