// The player's scene setups beyond blanks: one public static method to a scene, named after it, taking the scene's GameObject.
// It runs after the blank placeholders are made and before Awake.
using System.Linq;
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
			Spotlights(scene.GetComponentInChildren<scrVfxControl>());
			LevelAssets();
			Hands(game);
			ThemeAssets(game);
		}

		// A kaleidoscope: its camera (with bloom and mirror) and four particle systems; a prefab's room is a stand-in until the
		// room that makes it sets its own.
		static GameObject Kaleidoscope(RDRoom room)
		{
			var go = new GameObject("Kaleidoscope");
			var cam = new GameObject("kaleidoCam", typeof(Camera), typeof(VideoBloom), typeof(Kino.Mirror));
			cam.transform.SetParent(go.transform);
			var systems = new ParticleSystem[4];
			for (int i = 0; i < systems.Length; i++)
			{
				systems[i] = new GameObject("particles" + i, typeof(MeshRenderer)).AddComponent<ParticleSystem>();
				systems[i].transform.SetParent(go.transform);
			}
			EngineWorld.Blanks(go);
			var kaleidoscope = go.AddComponent<RDKaleidoscope>();
			kaleidoscope.kaleidoCam = cam.GetComponent<Camera>();
			kaleidoscope.particleSystems = systems;
			kaleidoscope.room = room;
			return go;
		}

		// The room's camera carries its background container, a greyscale filter and the stutter (off until a stutter is prepared); the custom background layer (a tiled quad)
		// and the theme prefabs (the level assets and the constants' rooftop, coffee shop and garden): each its component alone,
		// so that an instance gets its placeholders as children; Cole's ward has three lights, the coffee shop four customers and its stacks of 4, 8 and 12 cups,
		// the samurai ward's vase a renderer, the voxel's falling baseballs are particles; the effects' particle presets, light
		// strip, shattered glass and inverse shockwave (a quad).
		static void ThemeAssets(global::scnGame game)
		{
			foreach (RDRoom room in game.rooms)
			{
				room.backgroundContainerCamera.SetParent(room.camera.transform, false);
				room.camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = false;
				room.camera.gameObject.AddComponent<scrStutter>().enabled = false;
			}
			Object.DestroyImmediate(game.customBackground);
			game.customBackground = new GameObject("customBackground", typeof(MeshRenderer));
			EngineWorld.Blanks(game.customBackground);
			game.customBackground.AddComponent<RDTiledBackground>().setSortingLayer = game.customBackground.AddComponent<RDSetSortingLayer>();
			GameObject Prefab(System.Type type)
			{
				var go = new GameObject(type.Name);
				EngineWorld.Blanks(go);
				go.AddComponent(type);
				return go;
			}
			GameObject Child(string name, GameObject parent)
			{
				var go = new GameObject(name);
				EngineWorld.Blanks(go);
				go.transform.SetParent(parent.transform);
				return go;
			}
			var samurai = Prefab(typeof(RDSamuraiWard));
			var vase = Child("vase", samurai);
			vase.AddComponent<MeshRenderer>();
			samurai.GetComponent<RDSamuraiWard>().vase = vase.AddComponent<tk2dSpriteAnimator>();
			Resources.assets["Levels/RDSamuraiWard/RDSamuraiWard"] = samurai;
			foreach (System.Type type in new[] { typeof(RDMainWard), typeof(RDBasement), typeof(RDBoyWard), typeof(RDGirlWard), typeof(RDRollerDisco), typeof(RDAthleteWard), typeof(ProceduralTree.RDProceduralTree), typeof(RDSpaceBackground), typeof(RDRecordsRoom), typeof(RDAirport), typeof(RDAbandonedWard) })
				Resources.assets["Levels/" + type.Name + "/" + type.Name] = Prefab(type);
			GameObject CoffeeShop()
			{
				var shop = Prefab(typeof(RDCoffeeShop));
				var customers = new tk2dSprite[4];
				for (int i = 0; i < customers.Length; i++)
				{
					customers[i] = Child("customer" + i, shop).AddComponent<tk2dSprite>();
				}
				var coffeeShop = shop.GetComponent<RDCoffeeShop>();
				coffeeShop.customers = customers;
				tk2dSprite[] Cups(int count)
				{
					var cups = new tk2dSprite[count];
					for (int i = 0; i < count; i++)
					{
						cups[i] = Child("cup" + count + "_" + i, shop).AddComponent<tk2dSprite>();
						cups[i].gameObject.SetActive(false);
					}
					return cups;
				}
				coffeeShop.cups_4 = Cups(4);
				coffeeShop.cups_8 = Cups(8);
				coffeeShop.cups_12 = Cups(12);
				return shop;
			}
			Resources.assets["Levels/RDCoffeeShop/RDCoffeeShop"] = CoffeeShop();
			foreach (RDRoom room in game.rooms)
			{
				room.kaleidoscopePrefab = Kaleidoscope(game.rooms[0]);
				room.kaleidoscopeCrossPrefab = Kaleidoscope(game.rooms[0]);
				room.kaleidoscopeEmbersPrefab = Kaleidoscope(game.rooms[0]);
				room.voxelObjPrefab = Prefab(typeof(RDRotatingVoxel));
				var voxel = room.voxelObjPrefab.GetComponent<RDRotatingVoxel>();
				voxel.room = game.rooms[0];
				voxel.fallingBaseballs = Child("fallingBaseballs", room.voxelObjPrefab);
				voxel.fallingBaseballs.AddComponent<ParticleSystem>();
			}
			GameObject Particles(string name)
			{
				var go = new GameObject(name);
				EngineWorld.Blanks(go);
				go.AddComponent<ParticleSystem>();
				return go;
			}
			foreach (string preset in new[] { "petals1", "petals2", "petals3", "petalsSnow1", "petalsSnow2", "petalsSnow3", "leaves1", "leaves2", "leaves3", "confetti", "confettiBurstL", "confettiBurstR" })
				Resources.assets["Presets/ParticleSystem Presets/" + preset] = Particles(preset);
			var vfx = game.GetComponentInChildren<scrVfxControl>();
			vfx.snowPrefab = Particles("snow");
			vfx.diamondsParticleSystemPrefab = Particles("diamonds");
			vfx.lightStripPrefab = Prefab(typeof(RDLightStrip));
			Resources.assets["PublicPrefabs/ShatteredGlass/ShatteredGlass"] = Prefab(typeof(ShatteredGlass));
			var shockwave = Resources.assets["Levels/RDInverseShockwave"] = Prefab(typeof(MeshRenderer));
			shockwave.name = "RDInverseShockwave";
			var cole = Prefab(typeof(RDHoodieBoyWard));
			cole.GetComponent<RDHoodieBoyWard>().room = game.rooms[0];
			var lights = new tk2dSprite[3];
			for (int i = 0; i < lights.Length; i++)
			{
				lights[i] = Child("light" + i, cole).AddComponent<tk2dSprite>();
			}
			cole.GetComponent<RDHoodieBoyWard>().lights = lights;
			Resources.assets["Levels/RDHoodieBoyWard/RDHoodieBoyWard"] = cole;
			RDConstants.data.rooftop = Prefab(typeof(RDRooftop));
			RDConstants.data.coffeeShop = CoffeeShop();
			RDConstants.data.garden = Prefab(typeof(RDGarden));
			game.GetComponentInChildren<scrVfxControl>().sparklineBalloonsPrefab = Prefab(typeof(SparklineBalloons));
			// The physio ward's foreground is a mesh of its own: a level switches its renderer.
			var physio = new GameObject("RDAthleteWard");
			new GameObject("physioFg", typeof(MeshRenderer)).transform.SetParent(physio.transform);
			EngineWorld.Blanks(physio);
			physio.AddComponent<RDAthleteWard>().physioFg = physio.transform.GetChild(0).gameObject;
			Resources.assets["Levels/RDAthleteWard/RDAthleteWard"] = physio;
		}

		// The hands: a controller in each room (and one on top) with its left arm (P2's) and right arm (P1's) at the bottom of the
		// screen; an arm's hand, button and button effect are sprites, and the button effect takes no outline; the hand has a sprite
		// animator (its clips named "hand_" and the animation; the scene holds none).
		static void Hands(global::scnGame game)
		{
			scrHandController[] controllers = { game.handController0, game.handController1, game.handController2, game.handController3, game.handControllerOnTop };
			for (int i = 0; i < controllers.Length; i++)
			{
				if (i < game.rooms.Length)
					controllers[i].transform.SetParent(game.rooms[i].transform, false);
				controllers[i].leftArm.player = RDPlayer.P2;
				controllers[i].leftArm.transform.localPosition = new Vector3(60f, 0f);
				controllers[i].rightArm.transform.localPosition = new Vector3(292f, 0f);
				foreach (RDArm arm in new[] { controllers[i].leftArm, controllers[i].rightArm })
				{
					arm.allSprites = new Entity[] { arm.hand, arm.button, arm.buttonEffect };
					arm.dontOutline = new Entity[] { arm.buttonEffect };
					foreach (Entity sprite in arm.allSprites)
					{
						Object.DestroyImmediate(sprite.shaderDataSource.gameObject);
						Object.DestroyImmediate(sprite.shaderRenderer.gameObject);
						sprite.shaderDataSource = null;
						sprite.gameObject.AddComponent<SpriteRenderer>();
					}
					arm.hand.animator = arm.hand.gameObject.AddComponent<tk2dSpriteAnimator>();
					arm.hand.animPrefixName = "hand";
				}
			}
		}

		// The level prefabs the built-in level scripts load: the tutorial background (its sliding notes a child), the train (its own tracks, one wheel, and night sky beside stars; a tumbleweed roll of 4 frames), the credited names (hidden),
		// the spiral particles (two systems), the MIDI notes (one pattern of two), the boss stage text (its text mesh a child of each copy), and the eye
		// wall with its big and small eye templates (hidden children with a pupil, looking at the wall's target).
		static void LevelAssets()
		{
			GameObject Asset(string path, System.Type type)
			{
				var go = new GameObject(System.IO.Path.GetFileName(path), type);
				EngineWorld.Blanks(go);
				Resources.assets["Levels/" + path] = go;
				return go;
			}
			var tutorial = new GameObject("RDTutorial").AddComponent<RDTutorial>();
			tutorial.notes = new GameObject("notes").AddComponent<tk2dTiledSprite>();
			tutorial.notesTr = tutorial.notes.transform;
			tutorial.notesTr.SetParent(tutorial.transform);
			EngineWorld.Blanks(tutorial.gameObject);
			Resources.assets["Levels/RDTutorial/RDTutorial"] = tutorial.gameObject;
			var train = new GameObject("RDTrain").AddComponent<RDTrain>();
			GameObject Part(string name, Transform parent, params System.Type[] types)
			{
				var go = new GameObject(name, types);
				go.transform.SetParent(parent);
				return go;
			}
			train.tracks = Part("tracks", train.transform).transform;
			train.wheels = Part("wheels", train.transform).transform;
			Part("wheel", train.wheels);
			train.nightContainer = Part("nightContainer", train.transform);
			train.nightSky = Part("nightSky", train.nightContainer.transform, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
			Part("stars", train.nightContainer.transform, typeof(tk2dSprite));
			train.tumbleweedMinFrameAnimDuration = train.tumbleweedMaxFrameAnimDuration = train.tumbleweedMaxY = 4f;
			EngineWorld.Blanks(train.gameObject);
			Resources.assets["Levels/RDTrain/RDTrain"] = train.gameObject;
			var credits = Asset("RDCreditsNames/RDCreditsNames", typeof(RDCreditsNames)).GetComponent<RDCreditsNames>();
			GameObject Name(string name)
			{
				var go = new GameObject(name);
				go.transform.SetParent(credits.transform);
				go.SetActive(false);
				return go;
			}
			(credits.winston, credits.hafiz, credits.giacomo, credits.ashley, credits.alberto) = (Name("winston"), Name("hafiz"), Name("giacomo"), Name("ashley"), Name("alberto"));
			EngineWorld.Blanks(credits.gameObject);
			var spiral = Asset("RDHoodieBoyWard/CareLess/CareLessParticles", typeof(scrCareLessParticles)).GetComponent<scrCareLessParticles>();
			spiral.spiralSystems = new[] { new GameObject("spiral0").AddComponent<ParticleSystem>(), new GameObject("spiral1").AddComponent<ParticleSystem>() };
			foreach (ParticleSystem system in spiral.spiralSystems)
				system.transform.SetParent(spiral.spiralTrans);
			var midi = Asset("ColeMidi/ColeMidi", typeof(ColeMidi)).GetComponent<ColeMidi>();
			midi.patterns = new[] { new ColeMidi.Pattern { notes = new[] { new ColeMidi.Note(), new ColeMidi.Note() } } };
			foreach (ColeMidi.Note note in midi.patterns[0].notes)
			{
				note.renderer = new GameObject("note").AddComponent<SpriteRenderer>();
				note.renderer.transform.SetParent(midi.transform);
			}
			EngineWorld.Blanks(spiral.gameObject);
			EngineWorld.Blanks(midi.gameObject);
			var bossText = new GameObject("RDBossStageText");
			EngineWorld.Blanks(bossText);
			bossText.AddComponent<RDBossStageText>();
			Resources.assets["Levels/RDBossStageText/RDBossStageText"] = bossText;
			var eyes = new GameObject("RDManyEyes").AddComponent<RDManyEyes>();
			var target = new GameObject("target").transform;
			target.SetParent(eyes.transform);
			GameObject Eye(string name)
			{
				var eye = new GameObject(name).AddComponent<EdegaEye>();
				eye.transform.SetParent(eyes.transform);
				eye.targetTransform = target;
				eye.pupil = new GameObject("pupil").transform;
				eye.pupil.SetParent(eye.transform);
				eye.gameObject.SetActive(false);
				return eye.gameObject;
			}
			eyes.eyePrefab = Eye("eye");
			eyes.eyeSmallPrefab = Eye("eyeSmall");
			EngineWorld.Blanks(eyes.gameObject);
			Resources.assets["Levels/RDManyEyes/RDManyEyes"] = eyes.gameObject;
		}

		// The global oneshot spotlights, a child of the effects control, with their two lights.
		static void Spotlights(scrVfxControl vfx)
		{
			var spotlights = new GameObject("oneshotSpotlights").AddComponent<OneshotSpotlights>();
			spotlights.transform.SetParent(vfx.transform);
			(spotlights.first = new GameObject("first")).transform.SetParent(spotlights.transform);
			(spotlights.second = new GameObject("second")).transform.SetParent(spotlights.transform);
			vfx.oneshotSpotlights = spotlights;
		}

		// The flash texts (four text meshes), the floating text prefab (a canvas with its outlined text), the scrolling text prefab (a text mesh), and the dialogue panel in the scene.
		static void Texts(scrVfxControl vfx)
		{
			for (int i = 0; i < 4; i++)
				new GameObject("FlashText" + i, typeof(MeshRenderer), typeof(TextMesh)).transform.SetParent(vfx.transform);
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
			gm.ink = gm.inkDialogue;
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
			foreach (System.Type effect in new[] { typeof(Animator), typeof(CameraFilterPack_Color_Chromatic_Aberration), typeof(CameraFilterPack_Blur_Radial_Fast), typeof(CameraFilterPack_Color_Invert), typeof(VideoBloom) })
			{
				((Behaviour)gm.hudCamera.gameObject.AddComponent(effect)).enabled = false;
			}
			game.topCamera.gameObject.AddComponent<Camera>();
		}

		// The title's first-time setup menu belongs to no level select: the blank one would run as a second scene.
		// The constants' error canvas prefab (a canvas with its text a child), from the first scene on.
		public static void scnLogo(GameObject scene)
		{
			PauseMenu(scene.GetComponent<global::scnLogo>().firstTimeSetupMenu, PauseModeName.FirstTimeSetup);
			RDConstants.data.errorCanvas = Prefab("errorCanvas", typeof(Canvas), typeof(ErrorCanvas)).GetComponent<ErrorCanvas>();
		}

		// The main menu's settings are the pause menu opened on its main menu settings; it belongs to no level select.
		public static void scnMenu(GameObject scene)
		{
			PauseMenu(scene.GetComponent<global::scnMenu>().settingsMenu, PauseModeName.MainMenuSettings);
		}

		// A pause menu: its modes and rows from Resources/PauseMenuData.json, a mode prefab whose containers, selector, title and
		// scrollbar are its own children, and the row, value arrows, category selector and separator prefabs. It belongs to the
		// given level select or to none: the blank one would run as a second scene.
		static void PauseMenu(RDPauseMenu menu, PauseModeName firstMode, global::scnLevelSelect levelSelect = null)
		{
			Object.DestroyImmediate(menu.levelSelect.gameObject);
			menu.levelSelect = levelSelect;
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

		// The credits: three blank pages, the first shown.
		public static void SimpleCredits(GameObject scene)
		{
			var credits = scene.GetComponent<global::SimpleCredits>();
			credits.sprites = new Sprite[3];
			for (int i = 0; i < credits.sprites.Length; i++)
			{
				credits.sprites[i] = Sprite.Create(new Texture2D(16, 9), new Rect(0f, 0f, 16f, 9f), new Vector2(0.5f, 0.5f));
				credits.sprites[i].name = "credits" + i;
			}
			credits.Rewind();
		}

		// The survey: two sliders of five stars each, left at the no-vote value; the comments field with its placeholder;
		// the send, back and quit buttons; and the monthly level's world that going back asks for.
		public static void Survey(GameObject scene)
		{
			var survey = scene.GetComponent<global::Survey>();
			Sprite Star(string name)
			{
				Sprite sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));
				sprite.name = name;
				return sprite;
			}
			foreach (StarSlider stars in new[] { survey.rating, survey.difficulty })
			{
				(stars.emptyStar, stars.halfStar, stars.fullStar) = (Star("emptyStar"), Star("halfStar"), Star("fullStar"));
				for (int i = 0; i < 5; i++)
				{
					var star = new GameObject("star" + i, typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
					star.transform.SetParent(stars.transform, false);
					stars.stars.Add(star);
				}
				stars.slider.value = 0.45f;
			}
			survey.commentsPlaceholder.transform.SetParent(survey.commentsInputField.transform, false);
			survey.commentsInputField.placeholder = survey.commentsPlaceholder;
			survey.commentsInputField.gameObject.AddComponent<UnityEngine.UI.Image>();
			survey.sendButtonText.transform.SetParent(survey.sendButton.transform, false);
			UnityEngine.Events.UnityAction[] actions = { survey.SendButtonAction, survey.GoBackButtonAction, survey.QuitButtonAction };
			string[] names = { "sendButton", "backButton", "quitButton" };
			for (int i = 0; i < actions.Length; i++)
			{
				var button = i == 0 ? survey.sendButton : new GameObject(names[i], typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>();
				button.transform.SetParent(scene.transform, false);
				button.gameObject.AddComponent<UnityEngine.UI.Image>();
				button.onClick.AddListener(actions[i]);
			}
			new GameObject("Wrld", typeof(scrWrldMonthlyLevel));
		}

		// The small interface components, each on its own: the text or mesh it drives, the canvas it sits in and the
		// parts it reads.
		public static void TextSwitch(GameObject scene)
		{
			scene.AddComponent<TextMesh>();
			scene.AddComponent<MeshRenderer>();
			scene.GetComponent<global::TextSwitch>().options = new[] { "Easy", "Hard" };
		}

		public static void scrTextBehind(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			scene.AddComponent<UnityEngine.UI.Text>();
			scene.GetComponent<global::scrTextBehind>().textToFollow.text = "Press Space";
		}

		public static void scrTextMobileDesktopSwitch(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			scene.AddComponent<UnityEngine.UI.Text>();
			var textSwitch = scene.GetComponent<global::scrTextMobileDesktopSwitch>();
			textSwitch.mobileText = "Tap the screen";
			textSwitch.desktopText = "Press Space";
		}

		// A 352 x 198 canvas holds the clamped panel.
		public static void UIClampWidth(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			var clamp = scene.GetComponent<global::UIClampWidth>();
			var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
			Object.DestroyImmediate(clamp.canvasScaler.gameObject);
			clamp.canvasScaler = canvas.AddComponent<UnityEngine.UI.CanvasScaler>();
			clamp.canvasScaler.referenceResolution = new Vector2(352f, 198f);
			((RectTransform)canvas.transform).sizeDelta = clamp.canvasScaler.referenceResolution;
			scene.transform.SetParent(canvas.transform, false);
			clamp.minWidth = 100f;
			clamp.maxWidth = 300f;
			clamp.padding = 80f;
		}

		// The controller moves the letters of a text on its own object: a text with its LetterMovement, or a text mesh with its LetterMovementTMP.
		public static void LetterMovementController(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			scene.AddComponent<UnityEngine.UI.Text>().text = "Letters";
			scene.AddComponent<UnityEngine.UI.LetterMovement>();
		}

		public static void LetterMovementTMP(GameObject scene)
		{
			var letters = scene.GetComponent<UnityEngine.UI.LetterMovementTMP>();
			Object.DestroyImmediate(letters.movementController.gameObject);
			scene.AddComponent<RectTransform>();
			scene.AddComponent<TMPro.TextMeshProUGUI>().text = "Letters";
			letters.movementController = scene.AddComponent<UnityEngine.UI.LetterMovementController>();
		}

		// The link text at the middle of a 1920 x 1080 screen.
		public static void TMPTextHyperlinks(GameObject scene)
		{
			scene.transform.position = new Vector3(960f, 540f, 0f);
			scene.GetComponent<global::TMPTextHyperlinks>().text.text = "<link=https://example.org>example.org</link>";
		}

		// One listed setting with a recommended condition: one helper button, which opens the hidden visualizer.
		public static void RequirementsVisualizerSpawner(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			var spawner = scene.GetComponent<global::RequirementsVisualizerSpawner>();
			spawner.requirementsVisualizer.gameObject.SetActive(false);
			spawner.settings.Add((LevelSettingName)0);
			var error = new SettingErrorLocalization { settingName = (LevelSettingName)0 };
			error.errors.Add(new SettingCondition { recommended = true });
			spawner.levelErrorContainer.showableErrors.Add(error);
			Object.DestroyImmediate(spawner.levelSettingsHelper);
			spawner.levelSettingsHelper = Prefab("levelSettingsHelper", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			spawner.helperPosition = new Vector2(60f, 0f);
		}

		// The pulse line draws with its material; it grows in over a second while the heart scales up.
		public static void RowEntranceTest(GameObject scene)
		{
			var entrance = scene.GetComponent<global::RowEntranceTest.RowEntranceTest>();
			entrance.lineEntrance.gameObject.AddComponent<MeshRenderer>().sharedMaterial = entrance.lineEntrance.material;
			entrance.lineEntrance.gameObject.SetActive(false);
			entrance.duration = 1f;
			entrance.heartScale.from = 0.5f;
			entrance.length.to = 0.5f;
			entrance.height.to = 1f;
		}

		// The transition under the 352 x 198 game camera, its piece a tk2d sprite whose sheet has four frames.
		public static void RDGameTransition(GameObject scene)
		{
			var transition = scene.GetComponent<global::RDGameTransition>();
			var camera = new GameObject("camera").AddComponent<Camera>();
			camera.orthographicSize = 99f;
			camera.aspect = 16f / 9f;
			scene.transform.SetParent(camera.transform);
			var sheet = new GameObject("transitionSheet").AddComponent<tk2dSpriteCollectionData>();
			sheet.spriteDefinitions = System.Array.ConvertAll(new[] { "transition/0", "transition/1", "transition/2", "transition/3", "blank" }, name => new tk2dSpriteDefinition { name = name });
			EngineWorld.Blanks(sheet.gameObject);
			var piece = new GameObject("transitionPiece", typeof(MeshRenderer));
			piece.AddComponent<tk2dSprite>().Collection = sheet;
			piece.AddComponent<RDTransitionPiece>();
			EngineWorld.Blanks(piece);
			transition.transitionPiecePrefab = piece;
		}

		// Four bars, shortest to tallest.
		public static void RoomTransitionIcon(GameObject scene)
		{
			scene.AddComponent<RectTransform>();
			var icon = scene.GetComponent<global::RoomTransitionIcon>();
			icon.bars = new RectTransform[4];
			for (int i = 0; i < icon.bars.Length; i++)
			{
				icon.bars[i] = new GameObject("bar" + i, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<RectTransform>();
				icon.bars[i].SetParent(scene.transform, false);
				icon.bars[i].anchoredPosition = new Vector2(4f * i, 0f);
				icon.bars[i].sizeDelta = new Vector2(3f, 4f + 4f * i);
			}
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
			PauseMenu(levelSelect.pauseMenu, PauseModeName.Default, levelSelect);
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
			// The play/pause button above the timeline, off the grid: a click plays or stops as Space does.
			editor.playPauseButton.AddComponent<UnityEngine.UI.Image>().rectTransform.anchoredPosition = new Vector2(120f, 120f);
			editor.playPauseButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
			{
				if (editor.isPlaying)
					editor.StopPlaying();
				else
					editor.StartPlaying();
			});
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
			// The tab panels and their background on the timeline's left, off the grid.
			editor.tabPanels.anchoredPosition = editor.tabPanelsBackground.rectTransform.anchoredPosition = new Vector2(-60f, 0f);
			// The height handle: a strip on the grid's top edge, above the bar numbers.
			var handle = new GameObject("heightHandle", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(RDLevelEditor.TimelineHeightEventTrigger)).GetComponent<RectTransform>();
			handle.SetParent(timeline.transform, false);
			handle.pivot = Vector2.zero;
			handle.anchoredPosition = new Vector2(0f, timeline.cellHeight);
			handle.sizeDelta = new Vector2(100f, 10f);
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
			// The games played in the editor share one pause menu in the editor scene, without the blank level select a copy gets.
			var gameScene = game.GetComponent<global::scnGame>();
			gameScene.pauseMenu = Object.Instantiate(gameScene.pauseMenu, scene.transform);
			gameScene.pauseMenu.name = "pauseMenu";
			Object.DestroyImmediate(gameScene.pauseMenu.levelSelect.gameObject);
			gameScene.pauseMenu.levelSelect = null;
			Resources.assets["scnGame"] = game;
			InspectorPanels(editor);
			MethodAutocomplete(editor);
			CalibrationPanel(editor);
			// ChangePlayersRows: a line for each of the 16 rows, with its player toggles and CPU marker picker.
			var changePlayers = editor.inspectorPanelManager.Get<RDLevelEditor.InspectorPanel_ChangePlayersRows>();
			GameObject rowLine = Prefab("row", typeof(RDLevelEditor.RowAndPlayer));
			RDLevelEditor.RowAndPlayer line0 = rowLine.GetComponent<RDLevelEditor.RowAndPlayer>();
			Toggles(line0.toggleGroup, "P1", "P2", "CPU");
			line0.cpuCharacterPicker.gameObject.AddComponent<UnityEngine.UI.Button>();
			changePlayers.rows = Enumerable.Range(0, 16).Select(i =>
			{
				var row = Object.Instantiate(line0, changePlayers.rowsContainer.transform);
				row.name = "row" + i;
				row.cpuCharacterPicker.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(row.cpuCharacterPicker.ShowCharacterPickerPopup);
				return row;
			}).ToArray();
		}

		// An inspector panel for each event type under the panel manager (hidden until shown), the property and control
		// prefabs, and the conditionals panel (hidden) with an inspector for each conditional type.
		static void InspectorPanels(RDLevelEditor.scnEditor editor)
		{
			RDConstants data = RDConstants.data;
			foreach (System.Reflection.FieldInfo field in typeof(RDConstants).GetFields())
			{
				if (!field.Name.EndsWith("ControlPrefab"))
					continue;
				string name = char.ToUpper(field.Name[0]) + field.Name.Substring(1, field.Name.Length - "ControlPrefab".Length - 1);
				// Controls with no class of their own are made of the plainer ones.
				System.Type type = System.Type.GetType("RDLevelEditor.PropertyControl_" + name + ", Game", false, true) ?? (name switch
				{
					"SliderAlpha" or "SliderPercent" => typeof(RDLevelEditor.PropertyControl_Slider),
					"Hand" => typeof(RDLevelEditor.PropertyControl_ToggleGroup),
					"PulsePicker" or "Image" or "ReorderRooms" or "ShowRooms" or "FlipScreen" => typeof(RDLevelEditor.PropertyControl_InputField),
					_ => null
				});
				if (type != null)
					field.SetValue(data, Prefab(name, type));
			}
			data.checkboxControlPrefab.GetComponent<RDLevelEditor.PropertyControl_Checkbox>().text.gameObject.AddComponent<UnityEngine.UI.Button>();
			data.characterPickerControlPrefab.GetComponent<RDLevelEditor.PropertyControl_CharacterPicker>().characterPicker.gameObject.AddComponent<UnityEngine.UI.Button>();
			data.expPositionPickerControlPrefab.GetComponent<RDLevelEditor.PropertyControl_ExpPositionPicker>().expPositionPicker.units.AddComponent<UnityEngine.UI.Button>();
			RDLevelEditor.InspectorPanelManager manager = editor.inspectorPanelManager;
			manager.propertyPrefab = Prefab("property", typeof(RDLevelEditor.Property)).GetComponent<RDLevelEditor.Property>();
			manager.propertyPrefab.label.gameObject.AddComponent<UnityEngine.UI.EightSidedOutline>();
			foreach (string type in System.Enum.GetNames(typeof(RDLevelEditor.LevelEventType)).Append("CharacterTemplateGenerator"))
			{
				System.Type panelType = System.Type.GetType("RDLevelEditor.InspectorPanel_" + type + ", Game") ?? System.Type.GetType("InspectorPanel_" + type + ", Game") ?? typeof(RDLevelEditor.InspectorPanel);
				GameObject panel = Prefab(type, panelType);
				panel.SetActive(false);
				panel = Object.Instantiate(panel, manager.transform);
				panel.name = type;
				foreach (RDLevelEditor.CharacterPicker picker in panel.GetComponentsInChildren<RDLevelEditor.CharacterPicker>(true))
					picker.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(picker.ShowCharacterPickerPopup);
			}
			var makeRow = manager.Get<RDLevelEditor.InspectorPanel_MakeRow>();
			Toggles(makeRow.rowTypeToggleGroup, "Classic", "Oneshot");
			Toggles(makeRow.playerToggleGroup, "P1", "P2", "CPU");
			Toggles(makeRow.visibilityToggleGroup, "show", "hide");
			makeRow.character.includesNew = true;
			makeRow.volumeSlider.maxValue = makeRow.pitchSlider.maxValue = 300f;
			makeRow.panSlider.minValue = -100f;
			makeRow.panSlider.maxValue = 100f;
			var oneshot = manager.Get<RDLevelEditor.InspectorPanel_AddOneshotBeat>();
			oneshot.tickLabel.gameObject.AddComponent<UnityEngine.UI.Text>();
			oneshot.tickLabel.gameObject.AddComponent<RDLevelEditor.RDColorHoverEventTrigger>();
			oneshot.subdivIconSprites = Enumerable.Range(0, 4).Select(_ => Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f))).ToArray();
			oneshot.subdivButtons = Enumerable.Range(1, 5).Select(i =>
			{
				var button = new GameObject("subdiv" + i, typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<RDLevelEditor.RDEventTrigger>();
				button.transform.SetParent(oneshot.subdivisionsContainer.transform, false);
				return button;
			}).ToArray();
			Toggles(oneshot.subdivSound, "on", "off");
			Toggles(oneshot.holdCue, System.Enum.GetNames(typeof(RDLevelEditor.HoldCueType)));
			var gameSound = manager.Get<RDLevelEditor.InspectorPanel_SetGameSound>();
			Object.DestroyImmediate(gameSound.baseSoundFieldGO);
			gameSound.baseSoundFieldGO = Object.Instantiate(Prefab("soundField", typeof(RDLevelEditor.SoundFieldFileLoader)), gameSound.transform);
			var counting = manager.Get<RDLevelEditor.InspectorPanel_SetCountingSound>();
			var customSounds = new GameObject("customSounds", typeof(RectTransform));
			customSounds.transform.SetParent(counting.transform, false);
			counting.soundToggle.transform.SetParent(customSounds.transform, false);
			var generator = manager.Get<InspectorPanel_CharacterTemplateGenerator>();
			generator.character.includesNew = true;
			var frames = new GameObject("frames", typeof(RectTransform));
			frames.transform.SetParent(generator.transform, false);
			generator.frameCount.transform.SetParent(frames.transform, false);
			var size = new GameObject("size", typeof(RectTransform));
			size.transform.SetParent(generator.transform, false);
			var sizeFields = new GameObject("fields", typeof(RectTransform));
			sizeFields.transform.SetParent(size.transform, false);
			generator.sizeX.transform.SetParent(sizeFields.transform, false);
			generator.sizeY.transform.SetParent(sizeFields.transform, false);
			new GameObject("Text", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(generator.generateButton.transform, false);
			editor.soundSettingsPopup.gameObject.SetActive(false);
			RDLevelEditor.Conditionals conditionals = editor.conditionalsPanel;
			conditionals.gameObject.SetActive(false);
			conditionals.listContainer.AddComponent<RectTransform>();
			conditionals.addNewButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(conditionals.AddNew);
			conditionals.detachFromEventButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(conditionals.DetachFromEvent);
			conditionals.backButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(conditionals.ShowCurrentPanel);
			conditionals.deleteButton.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(conditionals.EditDelete);
			var backToList = new GameObject("backToList", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>();
			backToList.transform.SetParent(conditionals.singleContainer.transform, false);
			backToList.onClick.AddListener(() => conditionals.ShowListPanel(true));
			editor.conditionalsPreview.gameObject.AddComponent<RectTransform>();
			editor.conditionalsPreview.triangle.gameObject.AddComponent<UnityEngine.UI.Shadow>();
			// The row is its own pointer trigger, so that the clone, edit and delete bar put on it stays while the pointer is over it.
			conditionals.conditionalButtonPrefab = Prefab("conditionalButton", typeof(RDLevelEditor.ConditionalButton), typeof(RDLevelEditor.RDEventTrigger));
			var conditionalButton = conditionals.conditionalButtonPrefab.GetComponent<RDLevelEditor.ConditionalButton>();
			Object.DestroyImmediate(conditionalButton.eventTrigger.gameObject);
			conditionalButton.eventTrigger = conditionalButton.GetComponent<RDLevelEditor.RDEventTrigger>();
			foreach (UnityEngine.UI.Button button in new[] { conditionals.clone, conditionals.edit, conditionals.delete })
				button.transform.SetParent(conditionals.conditionalButtonsContainer, false);
			conditionals.conditionalsInspectors = System.Enum.GetNames(typeof(ConditionalType)).Select(type => System.Type.GetType("RDLevelEditor.ConditionalInspector_" + type + ", Game")).Where(type => type != null).Select(type =>
			{
				GameObject inspector = Object.Instantiate(Prefab(type.Name.Substring("ConditionalInspector_".Length), type), conditionals.singleContainer.transform);
				inspector.name = type.Name;
				var conditionalInspector = inspector.GetComponent<RDLevelEditor.ConditionalInspector>();
				conditionalInspector.typeName = System.Enum.Parse<ConditionalType>(type.Name.Substring("ConditionalInspector_".Length));
				return conditionalInspector;
			}).ToArray();
		}

		// A toggle named after each value in the group.
		static void Toggles(UnityEngine.UI.ToggleGroup group, params string[] values)
		{
			foreach (string value in values)
			{
				var toggle = new GameObject(value, typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<UnityEngine.UI.Toggle>();
				toggle.transform.SetParent(group.transform, false);
				toggle.group = group;
			}
		}

		// A prefab (an asset) carrying the components, its placeholders made as its children.
		static GameObject Prefab(string name, params System.Type[] components)
		{
			var bare = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
			bare.SetActive(false);
			GameObject prefab = Object.Instantiate(bare);
			Object.DestroyImmediate(bare);
			prefab.name = name;
			// UI placeholders are laid out in rectangles, as in the scene file.
			foreach (Transform old in prefab.GetComponentsInChildren<Transform>(true).Where(t => t is not RectTransform).ToList())
			{
				var rect = old.gameObject.AddComponent<RectTransform>();
				foreach (Component c in prefab.GetComponentsInChildren<Component>(true))
					foreach (System.Reflection.FieldInfo f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
						if (f.FieldType.IsAssignableFrom(typeof(RectTransform)) && ReferenceEquals(f.GetValue(c), old))
							f.SetValue(c, rect);
			}
			EngineWorld.Blanks(prefab);
			prefab.SetActive(true);
			return prefab;
		}

		// The calibration panel (latency, input and visual offsets, the players' hand colours) under the panel manager, hidden,
		// and the editor's button that shows it.
		static void CalibrationPanel(RDLevelEditor.scnEditor editor)
		{
			GameObject prefab = Prefab("Calibration", typeof(RDLevelEditor.InspectorPanel_Calibration));
			prefab.SetActive(false);
			var panel = Object.Instantiate(prefab, editor.inspectorPanelManager.transform).GetComponent<RDLevelEditor.InspectorPanel_Calibration>();
			panel.name = "Calibration";
			panel.p1HandColor = new Color(0.3f, 0.6f, 1f);
			panel.p1BgColor = new Color(0.1f, 0.2f, 0.4f);
			panel.p2HandColor = new Color(1f, 0.4f, 0.4f);
			panel.p2BgColor = new Color(0.4f, 0.1f, 0.1f);
			var button = new GameObject("calibrationButton", typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<UnityEngine.UI.Button>();
			button.transform.SetParent(editor.transform, false);
			((RectTransform)button.transform).anchoredPosition = new Vector2(0f, 120f);
			button.onClick.AddListener(() =>
			{
				RDLevelEditor.InspectorPanel.ShowPanel(panel.transform, RDString.Get("editor.Calibration"), editor.currentTab);
				panel.UpdateUI();
			});
		}

		// The CallCustomMethod panel's method autocomplete popup, hidden until it has results, with a result button to copy.
		static void MethodAutocomplete(RDLevelEditor.scnEditor editor)
		{
			MethodAutocompleteUI autocomplete = editor.inspectorPanelManager.Get<RDLevelEditor.InspectorPanel_CallCustomMethod>().methodAutocomplete;
			autocomplete.gameObject.SetActive(false);
			autocomplete.resultPrefab.AddComponent<UnityEngine.UI.Image>();
			autocomplete.resultPrefab.AddComponent<UnityEngine.UI.Button>();
			new GameObject("Text", typeof(RectTransform), typeof(UnityEngine.UI.Text)).transform.SetParent(autocomplete.resultPrefab.transform, false);
		}
	}
}
