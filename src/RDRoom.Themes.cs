/*
 * Creates the background layers and scene objects that one room needs for a level theme and for
 * its theme effects, and moves the room's active background sideways. PreloadTheme picks a
 * per-theme branch. Some branches build Vfx background layers into a per-theme table that is
 * registered in themeBackgroundsList. Others load or instantiate a scene object and shift it by
 * RoomsXOffset times the room index, so each room's copy sits in its own horizontal slot.
 * PreloadFX does the same for every flag in preloadedVFX and then disables them all. ScrollTheme
 * and ResetScroll move activeBackground relative to a per-theme home x stored in defaultPositions,
 * with scrolledPosition tracking the current offset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public partial class RDRoom : RDBase
{
	/// <summary>
	/// Loads a theme's assets for this room at most once. A nonzero variant only matters for the
	/// themes that test it, where variant 1 loads a different theme instead.
	/// </summary>
	public void PreloadTheme(RDTheme theme, int variant = 0)
	{

		// Guards against loading a theme twice. Themes that redirect to another theme return
		// before being added to this set, so they dispatch again on every call, and the target
		// theme's own entry stops any reload.
		if (preloadedThemes.Contains(theme))
		{
			return;
		}

		// Stays empty unless a branch filled a layer table during this call. Only then does the
		// table get added to themeBackgroundsList below, so a table is never registered twice.
		var paletteTable = new List<Background>();

		switch (theme)
		{
			case RDTheme.Intimate:
				if (variant == 1)
				{
					// Returns at once, so Intimate itself is never recorded in preloadedThemes and
					// the hide step at the end runs only through the nested call.
					PreloadTheme(RDTheme.IntimateSimple);
					return;
				}
				break;
			case RDTheme.IntimateSimple:
				// The Count check keeps the layers from being created again if the table was
				// already filled.
				if (tblIntimateSimple.Count == 0)
				{
					// paletteTable points at the same list that the Add calls below fill, so it is
					// non-empty by the time the registration check runs.
					paletteTable = tblIntimateSimple;
					ptIntimateSimpleRain = Vfx.AddBg("IntimateRain", 1000, 1000, false, index).SetAlpha(0.2f);
					tblIntimateSimple.Add(ptIntimateSimpleRain);
				}
				break;
			case RDTheme.InsomniacDay:
				if (variant == 1)
				{
					// needs to preload theme and stops here
					PreloadTheme(RDTheme.InsomniacNight);
					return;
				}

				if (tblInsomniac.Count == 0)
				{
					paletteTable = tblInsomniac;

					ptInsomniacSky = Vfx.AddBgSingle("SkySS", index, false);

					ptInsomniacTrees = Vfx.AddBgSingle("TreesSS", index, false)
						.SetFPS(1.5f);

					ptInsomniacPagoda = Vfx.AddBgSingle("PagodaSS", index, false);
					ptInsomniacPagoda.updates = false;

					// ptInsomniacSky is also assigned by the Sky and NightSky branches. Whichever
					// of those runs last owns the field.
					ptInsomniacSakuraTree = Vfx.AddBgSingle("SakuraTreeSS", new int[] { 0x7300, 0x7000, 0x6100, 0x6300, 0x6900, 0x7400 }, 9, index, false)
					                        .SetFollowBeat(FollowBeatType.HeadbobStyle);
					tblInsomniac.Add(ptInsomniacSky);		
					tblInsomniac.Add(ptInsomniacTrees);
					tblInsomniac.Add(ptInsomniacPagoda);
					tblInsomniac.Add(ptInsomniacSakuraTree);
				}
				break;

			case RDTheme.Matrix:
				if (tblMatrix.Count == 0)
				{
					// The three layers use increasing background order (5, 6, 7) and increasing
					// scale (0.75, 1.5, 2.25), so each nearer layer draws on top and larger.
					ptMatrix1 = Vfx.AddBg("Matrix/0", 0, 1, false, index).SetBackgroundOrder(5).SetScale(0.75f);
					ptMatrix2 = Vfx.AddBg("Matrix/1", 0, 2, false, index).SetBackgroundOrder(6).SetScale(1.5f);
					ptMatrix3 = Vfx.AddBg("Matrix/2", 0, 3, false, index).SetBackgroundOrder(7).SetScale(2.25f);
					tblMatrix.Add(ptMatrix1);
					tblMatrix.Add(ptMatrix2);
					tblMatrix.Add(ptMatrix3);

					// The Alt set copies the main set's order and scale. It is created inside the
					// same tblMatrix guard, so both sets are built together exactly once.
					ptMatrixAlt1 = Vfx.AddBg("MatrixAlt/0", 0, 1, false, index).SetBackgroundOrder(5).SetScale(0.75f);
					ptMatrixAlt2 = Vfx.AddBg("MatrixAlt/1", 0, 2, false, index).SetBackgroundOrder(6).SetScale(1.5f);
					ptMatrixAlt3 = Vfx.AddBg("MatrixAlt/2", 0, 3, false, index).SetBackgroundOrder(7).SetScale(2.25f);
					tblMatrixAlt.Add(ptMatrixAlt1);
					tblMatrixAlt.Add(ptMatrixAlt2);
					tblMatrixAlt.Add(ptMatrixAlt3);
					// Unlike the other branches, this builds a new combined list of all six
					// layers. The main and Alt layers are therefore registered as one
					// themeBackgroundsList entry.
					paletteTable = tblMatrix.Concat(tblMatrixAlt).ToList();

				}
				break;

			case RDTheme.InsomniacNight:

				if (tblInsomniacN.Count == 0)
				{
					// Scales the stars directly and the cat four times over (6), so the two share
					// one tunable base.
					float parallaxMultiplier = 1.5f;

					paletteTable = tblInsomniacN;

					ptInsomniacNightSky = Vfx.AddBgSingle("InsomniacHard_Background", index, false);

					ptInsomniacNStars = Vfx.AddBgSingle("InsomniacHard_Stars", new int[] { 0x500, 0x600, 0xC00, 0x0, int.MinValue }, parallaxMultiplier, index, false);
					ptInsomniacNPagoda = Vfx.AddBgSingle("InsomniacHard_PagodaUnlit", index, false);
					ptInsomniacNPagodaLights = Vfx.AddBgSingle("InsomniacHard_PagodaGlowAndLights", index, false);
					ptInsomniacNBat = Vfx.AddBgSingle("InsomniacHard_Bat", new int[] { 0x500, 0x600, 0xC00, 0x0, int.MinValue }, 8, index, false);
					ptInsomniacNCat = Vfx.AddBgSingle("InsomniacHard_Cat", new int[] { 0x27, 0x28, 0x29, 0x2A, 0x2B, 0x2C, 0x2D, 0x30 }, parallaxMultiplier * 4, index, false);
					ptInsomniacNPetals = Vfx.AddBgSingle("InsomniacHard_FrontPetals", index, false);

					// Table order differs from creation order: the petals are added before the bat
					// and the cat.
					tblInsomniacN.Add(ptInsomniacNightSky);
					tblInsomniacN.Add(ptInsomniacNStars);
					tblInsomniacN.Add(ptInsomniacNPagoda);
					tblInsomniacN.Add(ptInsomniacNPagodaLights);
					tblInsomniacN.Add(ptInsomniacNPetals);
					tblInsomniacN.Add(ptInsomniacNBat);
					tblInsomniacN.Add(ptInsomniacNCat);
				}
				break;

			case RDTheme.NeonMuseum:
				if (tblNeonMuseum.Count == 0)
				{
					paletteTable = tblNeonMuseum;
					ptNeonMuseumBg = Vfx.AddBgSingle("NeonMuseum", index, false);

					tblNeonMuseum.Add(ptNeonMuseumBg);
				}
				break;
			case RDTheme.CubesFalling:
				// Variant 1 preloads the blue version. For any variant the branch returns, so
				// CubesFalling itself is not recorded and the hide step at the end is skipped for
				// this call.
				if (variant == 1)
				{
					PreloadTheme(RDTheme.CubesFallingNiceBlue);
				}
				return;
			case RDTheme.CrossesStraight:
			case RDTheme.CrossesFalling:
			case RDTheme.CubesFallingNiceBlue:
				// These three themes share the same ember effect. CubesFallingNiceBlue reaches it
				// through the CubesFalling redirect.
				PreloadEmbers();
				break;
			case RDTheme.OrientalTechno:
				// Asset-backed themes rely only on the preloadedThemes guard, because they have no
				// layer table to test.
				var samuraiWard = game.currentLevel.LoadLevelAsset<RDSamuraiWard>();

				this.samuraiWard = samuraiWard.gameObject;
				// 176 and 99 set the base local position, plus one RoomsXOffset per room. For
				// index 2 the x is 176 + 2 * RoomsXOffset.
				Vector3 samuraiWardOffset = new Vector3(176f + RoomsXOffset * index, 99f);
				samuraiWard.transform.localPosition = samuraiWardOffset;
				// The doors coroutine runs on the game object rather than this room.
				game.StartCoroutine(samuraiWard.OpenDoors(true, true));

				break;
			case RDTheme.TrainDay:
			case RDTheme.TrainNight:
			case RDTheme.DesertDay:
			case RDTheme.DesertNight:
				var train = game.currentLevel.LoadLevelAsset<RDTrain>();
				this.train = train.gameObject;
				// Keeps both the GameObject and its RDTrain component, and hands the train this
				// room's rowContainer.
				trainComp = this.train.GetComponent<RDTrain>();
				this.train.transform.localPosition = new Vector3(RoomsXOffset * index, 130f);
				train.rowContainer = rowContainer;
				break;
			case RDTheme.Tutorial:
				var tutorialWards = game.currentLevel.LoadLevelAsset<RDTutorial>();
				tutorialBg = tutorialWards.gameObject;
				tutorialBg.transform.localPosition = new Vector3(176f + RoomsXOffset * index, 99f);
				break;

			case RDTheme.Kaleidoscope:
				// Only resets the mode flag. No assets are loaded for this theme.
				kaleidoscopeMode = false;
				break;

			case RDTheme.PoliticiansRally:

				if (tblPoliticiansRally.Count == 0)
				{
					paletteTable = tblPoliticiansRally;

					// The background order comes from ShockwaveCount. The layer is pinned in
					// place, follows the camera and bobs on the beat.
					ptPoliticiansRally = Vfx.AddBg("PoliticianBackground", new int[] { 0x00, 0x01 }, 0, 0, 0, false, index)
						.SetBackgroundOrder(ShockwaveCount)
						.SetAlpha(1)
						.SetFixedPosition(true)
						.SetFollowCamera(true)
						.SetFollowBeat(FollowBeatType.HeadbobStyle);

					tblPoliticiansRally.Add(ptPoliticiansRally);
				}

				break;

			case RDTheme.Rooftop:
			case RDTheme.RooftopSummer:
			case RDTheme.RooftopAutumn:
				rooftop = Instantiate(gc.rooftop, gm.parentContainer);
				// Keeps the prefab's own x and adds the room offset. y and z are fixed at 99 and
				// -50.
				rooftop.transform.localPosition = new Vector3(rooftop.transform.localPosition.x + RoomsXOffset * index, 99f, -50f);
				break;

			case RDTheme.BackAlley:

				if (tblBackAlley.Count == 0)
				{
					paletteTable = tblBackAlley;

					ptBackAlleyBackground = Vfx.AddBgSingle("Boss2_Background", index, false);
					ptBackAlleyWindows = Vfx.AddBgSingle("Boss2_Windows_and_Reflection", new int[] { 0, 1, 2 }, 0.25f, index, false);
					ptBackAlleyCloud1 = Vfx.AddBg("Boss2_Cloud_1", 0.1f, 0, false, index).SetTileType(TileType.Horizontal);
					ptBackAlleyCloud2 = Vfx.AddBg("Boss2_Cloud_2", 0.5f, 0, false, index).SetTileType(TileType.Horizontal);
					ptBackAlleyCloud3 = Vfx.AddBg("Boss2_Cloud_3", 0.2f, 0, false, index).SetTileType(TileType.Horizontal);
					ptBackAlleyCloud4 = Vfx.AddBg("Boss2_Cloud_4", 0.3f, 0, false, index).SetTileType(TileType.Horizontal);
					ptBackAlleyForeground = Vfx.AddBgSingle("Boss2_Foreground", index, false);
					ptBackAlleyClubSign = Vfx.AddBgSingle("Boss2_Club_Sign/1", index, false);
					ptBackAlleyCafeSign = Vfx.AddBgSingle("Boss2_Cafe_Sign/1", index, false);
					// The frame list and rate go straight to AddBgSingle and are not read anywhere
					// else in this file.
					ptBackAlleyLamppostGlow = Vfx.AddBgSingle("Boss2_Lamppost_Glow", new int[] { 0x3E, 0x2000003F, 0x4000003F, -0x7FFFFFC1, -0x5FFFFFC1, -0x1FFFFFC1, 0x3F, 0x10000040, 0x20000040, 0x30000040, 0x40000040, 0x48000040, 0x50000040, 0x60000040, 0x0F002F40, 0xAFF, 0x100, 0x100, 0x100, 0x100, 0x100, -0x200, -0x101, -0x101, -0x101, 0x1FF }, 9, index, false);
					ptBackAlleyClubSignOn = Vfx.AddBgSingle("Boss2_Club_Sign/0", index, false);
					ptBackAlleyCafeSignOn = Vfx.AddBgSingle("Boss2_Cafe_Sign/0", index, false);

					tblBackAlley.Add(ptBackAlleyBackground);
					tblBackAlley.Add(ptBackAlleyWindows);
					tblBackAlley.Add(ptBackAlleyCloud1);
					tblBackAlley.Add(ptBackAlleyCloud2);
					tblBackAlley.Add(ptBackAlleyCloud3);
					tblBackAlley.Add(ptBackAlleyCloud4);
					tblBackAlley.Add(ptBackAlleyForeground);
					tblBackAlley.Add(ptBackAlleyCafeSign);
					tblBackAlley.Add(ptBackAlleyClubSign);
					tblBackAlley.Add(ptBackAlleyLamppostGlow);
					tblBackAlley.Add(ptBackAlleyCafeSignOn);
					tblBackAlley.Add(ptBackAlleyClubSignOn);

					// Both "on" signs start hidden.
					ptBackAlleyCafeSignOn.SetAlpha(0);
					ptBackAlleyClubSignOn.SetAlpha(0);

				}
				break;

			case RDTheme.Sky:
				if (variant == 1)
				{
					PreloadTheme(RDTheme.NightSky);
					return;
				}

				// Sky and NightSky share tblSky. Whichever of them preloads first fills it, and
				// the other finds the table non-empty, so it creates nothing and registers nothing
				// new.
				if (tblSky.Count == 0)
				{
					paletteTable = tblSky;

					ptInsomniacSky = Vfx.AddBgSingle("SkySS", index, false);

					tblSky.Add(ptInsomniacSky);
				}
				break;
			case RDTheme.NightSky:
				if (tblSky.Count == 0)
				{
					paletteTable = tblSky;

					ptInsomniacSky = Vfx.AddBgSingle("SkySS", index, false);

					tblSky.Add(ptInsomniacSky);
				}
				break;
			case RDTheme.CoffeeShop:
			case RDTheme.CoffeeShopNight:
				coffeeShop = Instantiate(gc.coffeeShop, gm.parentContainer);
				// Like the rooftop, the coffee shop keeps its prefab x and adds the room offset.
				// The garden below is moved to the offset alone.
				RDUtils.LocalMoveX(coffeeShop.transform, coffeeShop.transform.localPosition.x + RoomsXOffset * index);
				break;
			case RDTheme.Garden:
			case RDTheme.GardenNight:
				garden = Instantiate(gc.garden, gm.parentContainer);
				RDUtils.LocalMoveX(garden.transform, RoomsXOffset * index);
				gardenComp = garden.GetComponent<RDGarden>();
				break;
			case RDTheme.HospitalWard:
			case RDTheme.HospitalWardNight:
			case RDTheme.PaigeOffice:
				RDMainWard hospitalWards = game.currentLevel.LoadLevelAsset<RDMainWard>();
				hospitalWard = hospitalWards.gameObject;
				// The ward always starts in day mode with Paige's sleeping object hidden, even for
				// the night theme.
				hospitalWards.SetNightMode(false);
				// The vending machine stays visible only when the level comes from the cutscenes
				// path.
				if (scnGame.levelToLoadSource != LevelSource.CutscenesPath)
				{
					hospitalWards.ShowVendingMachine(false);
				}
				hospitalWards.sleepingPaige.SetActive(false);
				break;
			case RDTheme.Basement:
				basement = game.currentLevel.LoadLevelAsset<RDBasement>().gameObject;
				// Sets x to 320 past the room's slot and y to half the screen height.
				RDUtils.LocalMoveXY(basement.transform, RoomsXOffset * index + 320f, Vfx.RDHeight / 2f);
				break;
			case RDTheme.ColeWardNight:
			case RDTheme.ColeWardSunrise:
				RDHoodieBoyWard coleWards = game.currentLevel.LoadLevelAsset<RDHoodieBoyWard>();
				// The ward keeps a reference back to this room.
				coleWards.room = this;
				RDUtils.LocalMoveX(coleWards.transform, RoomsXOffset * index);
				coleWard = coleWards.gameObject;
				break;
			case RDTheme.BoyWard:
				RDBoyWard boyWards = game.currentLevel.LoadLevelAsset<RDBoyWard>();
				// Each ward hides the other child's window figure and is centred at half the
				// screen size within its room slot.
				boyWards.windowGirl.SetActive(false);
				RDUtils.LocalMoveXY(boyWards.transform, Vfx.RDWidth / 2f + RoomsXOffset * index, Vfx.RDHeight / 2f);
				boyWard = boyWards.gameObject;
				break;
			case RDTheme.GirlWard:
				RDGirlWard girlWards = game.currentLevel.LoadLevelAsset<RDGirlWard>();
				girlWards.windowBoy.SetActive(false);
				RDUtils.LocalMoveXY(girlWards.transform, Vfx.RDWidth / 2f + RoomsXOffset * index, Vfx.RDHeight / 2f);
				girlWard = girlWards.gameObject;
				break;

			case RDTheme.Skyline:
				if (variant == 1)
				{
					PreloadTheme(RDTheme.SkylineBlue);
					return;
				}

				if (tblSkyline.Count == 0)
				{
					paletteTable = tblSkyline;

					// Scroll speeds come from shared settings in gc, so the normal and blue
					// skylines move at the same rates.
					ptSkylineSky = Vfx.AddBg("Intimate_SkySS", gc.intimate_skyScrollX, 0, false, index);
					ptSkylineBack = Vfx.AddBg("Intimate_CityBackSS", gc.intimate_cityBackScrollX, 0, false, index).SetTileType(TileType.Horizontal);
					ptSkylineFront = Vfx.AddBg("Intimate_CityFrontSS", gc.intimate_cityFrontScrollX, 0, false, index).SetTileType(TileType.Horizontal);

					tblSkyline.Add(ptSkylineSky);
					tblSkyline.Add(ptSkylineBack);
					tblSkyline.Add(ptSkylineFront);
				}

				break;

			case RDTheme.SkylineBlue:

				if (tblSkylineBlue.Count == 0)
				{
					paletteTable = tblSkylineBlue;

					ptSkylineSkyBlue = Vfx.AddBg("Intimate_SkySS_Blue/0", gc.intimate_skyScrollX, 0, false, index);
					ptSkylineBackBlue = Vfx.AddBg("Intimate_CityBackSS_Blue/0", gc.intimate_cityBackScrollX, 0, false, index).SetTileType(TileType.Horizontal);
					ptSkylineFrontBlue = Vfx.AddBg("Intimate_CityFrontSS_Blue/0", gc.intimate_cityFrontScrollX, 0, false, index).SetTileType(TileType.Horizontal);

					tblSkylineBlue.Add(ptSkylineSkyBlue);
					tblSkylineBlue.Add(ptSkylineBackBlue);
					tblSkylineBlue.Add(ptSkylineFrontBlue);
				}

				break;

			case RDTheme.RollerDisco:
				RDRollerDisco disco = game.currentLevel.LoadLevelAsset<RDRollerDisco>();
				RDUtils.LocalMoveX(disco.transform, RoomsXOffset * index);
				rollerDisco = disco.gameObject;
				break;

			case RDTheme.Stadium:
			case RDTheme.StadiumStormy:
			case RDTheme.AthleteWard:
			case RDTheme.AthleteWardNight:
				RDAthleteWard athleteWards = game.currentLevel.LoadLevelAsset<RDAthleteWard>();
				athleteWard = athleteWards.gameObject;
				RDUtils.LocalMoveX(athleteWard.transform, athleteWard.transform.localPosition.x + RoomsXOffset * index);
				break;

			case RDTheme.ProceduralTree:
				ProceduralTree.RDProceduralTree proceduralTree = game.currentLevel.LoadLevelAsset<ProceduralTree.RDProceduralTree>();
				RDUtils.LocalMoveX(proceduralTree.transform, proceduralTree.transform.localPosition.x + RoomsXOffset * index);
				// The random generator is seeded with the room index, so each room's tree is set
				// up from its own index.
				proceduralTree.InitRNG(index);
				proceduralTree.InitRenderTexture();
				this.proceduralTree = proceduralTree.gameObject;
				break;

			case RDTheme.Space:
				spaceBackground = game.currentLevel.LoadLevelAsset<RDSpaceBackground>();
				RDUtils.LocalMoveX(spaceBackground.transform, RoomsXOffset * index);
				break;

			case RDTheme.RecordsRoom:
				RDRecordsRoom recordsRoom = game.currentLevel.LoadLevelAsset<RDRecordsRoom>();
				RDUtils.LocalMoveX(recordsRoom.transform, RoomsXOffset * index);
				this.recordsRoom = recordsRoom.gameObject;
				break;
			case RDTheme.Airport:
				var airport = game.currentLevel.LoadLevelAsset<RDAirport>();
				// Fixed local x of 300 inside the room slot. The abandoned ward below uses 500.
				int airportX = 300;
				RDUtils.LocalMoveX(airport.transform, airportX + RoomsXOffset * index);
				this.airport = airport.gameObject;
				break;
			case RDTheme.AbandonedWard:
				var abandonedWards = game.currentLevel.LoadLevelAsset<RDAbandonedWard>();
				int abandonedWardX = 500;
				RDUtils.LocalMoveX(abandonedWards.transform, abandonedWardX + RoomsXOffset * index);
				this.abandonedWard = abandonedWards.gameObject;
				break;

			case RDTheme.Vaporwave:

				if (tblVaporwave.Count == 0)
				{
					paletteTable = tblVaporwave;

					ptVaporwave = Vfx.AddBg("Vaporwave_BG", new int[] { 0x2100, 0x3E00, 0x4C00, 0x00, 0x400, 0x100 }, 10, 0, 0, false, index)
						.SetBackgroundOrder(ShockwaveCount)
						.SetAlpha(1)
						.SetFixedPosition(true)
						.SetFollowCamera(true);

					tblVaporwave.Add(ptVaporwave);
				}

				break;
		}
		// Only branches that created layers in this call leave a non-empty table here.
		if (paletteTable.Count != 0)
		{
			themeBackgroundsList.Add(paletteTable);
		}
		// Every branch that reaches this point is recorded, including asset-backed and empty ones,
		// so later calls return at the guard.
		preloadedThemes.Add(theme);
		HideAllThemeBackgrounds();
	}

	/// <summary>
	/// Slides the active background left by xOffset, clamped to the editor bounds for the current
	/// theme. A positive duration tweens the move, and zero or less jumps there.
	/// </summary>
	public void ScrollTheme(float xOffset, float duration, Ease ease)
	{
		// Themes without an entry in EditorThemeBounds cannot be scrolled, and neither can a room
		// with no active background.
		if (!activeBackground || !RDLevelEditor.RDEditorConstants.EditorThemeBounds.TryGetValue(currentTheme, out var bounds))
		{
			return;
		}

		// The first scroll of a theme stores the current x as its home position. Later scrolls
		// reuse it, so offsets are always measured from home and do not add up.
		if (!defaultPositions.TryGetValue(currentTheme, out var originalPos))
		{
			originalPos = activeBackground.transform.localPosition.x;
		}

		defaultPositions[currentTheme] = originalPos;

		// Example: with home x 100, bounds (-50, 200) and xOffset 300, the offset clamps to 200
		// and dest becomes 100 - 200 = -100.
		float clampedOffset = Mathf.Clamp(xOffset, bounds.x, bounds.y);
		float dest = originalPos - clampedOffset;

		printe(string.Format("Scrolled pos is {0}", scrolledPosition));
		// Before a tween, snaps the background to the last recorded offset from home, so the tween
		// starts from there.
		if (scrolledPosition != 0 && duration > 0)
		{
			RDUtils.LocalMoveX(activeBackground.transform, originalPos - scrolledPosition);
		}

		if (duration > 0)
		{
			scrollTween = activeBackground.transform.DOLocalMoveX(dest, duration)
				.SetEase(ease).OnUpdate(() =>
				{
					// While the tween runs, scrolledPosition holds the live distance from home. It
					// ends equal to the clamped offset.
					scrolledPosition = originalPos - activeBackground.transform.localPosition.x;
				});
		}
		else
		{
			// The instant path records the final offset directly, because no tween callback will
			// update it.
			scrolledPosition = clampedOffset;
			RDUtils.LocalMoveX(activeBackground.transform, dest);
		}
	}

	/// <summary>
	/// Does nothing until ScrollTheme has stored a home position for the current theme, which also
	/// ensures activeBackground exists.
	/// </summary>
	public void TryResetScroll()
	{
		if (activeBackground && defaultPositions.TryGetValue(currentTheme, out var defaultPos))
		{
			ResetScroll(defaultPos);
		}
	}

	/// <summary>
	/// Callers must make sure activeBackground is set, because this method does not check it.
	/// </summary>
	public void ResetScroll(float pos)
	{
		switch (currentTheme)
		{
			case RDTheme.HospitalWard:
			case RDTheme.HospitalWardNight:
				// Hospital themes shift the target by one hospitalRoomOffset per room index. For
				// index 1 the background goes to pos + hospitalRoomOffset.
				pos += index * hospitalRoomOffset;
				break;
		}
		RDUtils.LocalMoveX(activeBackground.transform, pos);
	}

	public void PreloadFX()
	{
		// Both petal flags share one set of three particle presets, created before the loop so
		// that having both flags does not create the presets twice.
		if (preloadedVFX.Contains(RDThemeFX.FallingPetals) || preloadedVFX.Contains(RDThemeFX.FallingPetalsInstant))
		{
			petals1 = Vfx.ShowParticlePreset("petals1", -1, index);
			petals2 = Vfx.ShowParticlePreset("petals2", -1, index);
			petals3 = Vfx.ShowParticlePreset("petals3", -1, index);
		}

		foreach (RDThemeFX fx in preloadedVFX)
		{
			switch (fx)
			{
				case RDThemeFX.BassDropOnHit:
					// The callback runs a bass drop on this room's index each time a hit of
					// HitType.Hit occurs.
					fxBassDrop = scrExecuteOnHit.Add(() =>
						Vfx.BassDropNew(index, 1, 0.35f, 0.5f, 14),
						HitType.Hit, true, false, -1, false
					);
					break;

				case RDThemeFX.VignetteFlicker:
					// The vignette is inverted against the tracked volume. A value of 0.25 gives
					// alpha 0.75.
					fxVignetteFlicker = scrVolumeTracker.Add((y) => SetVignetteAlpha(1 - y), 0, 1);
					break;

				case RDThemeFX.ShakeOnHit:
					fxShakeOnHit = scrExecuteOnHit.Add(null, HitType.Hit, true, false, -1, true);
					// The action is attached after Add returns, which is why null is passed first.
					fxShakeOnHit.action = () =>
					RDUtils.Shake(camera, 3, 2);
					break;

				case RDThemeFX.ShakeOnHeartBeat:
					fxShakeOnHB = scrExecuteOnEveryHB.Add(null, -1);
					fxShakeOnHB.action = () =>
					RDUtils.Shake(camera, 3, 2);
					if (game.currentLevel.smoothShake)
					{
						// With smoothShake, the plain shake action is replaced by a camera
						// position tween shake.
						fxShakeOnHB.action = () => {
							camera.DOShakePosition(0.3f, 2, ShockwaveCount, 90, true);
						};
					}
					break;

				case RDThemeFX.SilhouettesOnHBeat:
					fxSilhouetteChangeOnHB = scrExecuteOnEveryHB.Add(() => Vfx.CycleOverlayColor(index), -1);
					break;

				case RDThemeFX.GlitchObstruction:
					// The glitch and noise layers are created hidden and wait for their effect to
					// be enabled.
					fxGlitch = Vfx.AddBgSingle("Glitch", new int[] { 0, 1 }, 60, index, true);
					fxGlitch.visible = false;
					break;

				case RDThemeFX.Noise:
					fxNoise = Vfx.AddBgSingle("Noise", new int[] { 0x34, 0x35, 0x36, 0x37 }, 60, index, true);
					fxNoise.visible = false;
					break;

				case RDThemeFX.Confetti:
					confetti = Vfx.ShowParticlePreset("confetti", -1, index);
					break;

				case RDThemeFX.ConfettiBurst:
					confettiBurstL = Vfx.ShowParticlePreset("confettiBurstL", -1, index);
					confettiBurstR = Vfx.ShowParticlePreset("confettiBurstR", -1, index);
					break;

				case RDThemeFX.FallingPetalsSnow:
					petalsSnow1 = Vfx.ShowParticlePreset("petalsSnow1", -1, index);
					petalsSnow2 = Vfx.ShowParticlePreset("petalsSnow2", -1, index);
					petalsSnow3 = Vfx.ShowParticlePreset("petalsSnow3", -1, index);
					break;

				case RDThemeFX.FallingLeaves:
					leaves1 = Vfx.ShowParticlePreset("leaves1", -1, index);
					leaves2 = Vfx.ShowParticlePreset("leaves2", -1, index);
					leaves3 = Vfx.ShowParticlePreset("leaves3", -1, index);
					break;

				case RDThemeFX.Snow:
					// Particle prefabs are placed under the shared parent container and then moved
					// by the room offset relative to their prefab position.
					snowParticles = Instantiate(Vfx.snowPrefab, gm.parentContainer).GetComponent<ParticleSystem>();
					RDUtils.TranslateX(snowParticles.transform, RoomsXOffset * index);
					break;

				case RDThemeFX.Matrix:
					// Goes through PreloadTheme, so the theme guard stops the Matrix layers from
					// being built twice when the Matrix theme is also in use.
					PreloadTheme(RDTheme.Matrix);
					break;

				case RDThemeFX.LightStripVert:
					LoadLightStrip();
					break;

				case RDThemeFX.Diamonds:
					diamondParticles = Instantiate(Vfx.diamondsParticleSystemPrefab, gm.parentContainer).GetComponent<ParticleSystem>();
					RDUtils.TranslateX(diamondParticles.transform, RoomsXOffset * index);
					break;

				case RDThemeFX.Tutorial:
					ptTutorialNotes = Vfx.AddBg("many_notes_tile", 0, 0, false, index).SetBackgroundOrder(3);
					ptTutorialNotes.visible = false;
					break;

				case RDThemeFX.Balloons:
					sparklineBalloons = Instantiate(Vfx.sparklineBalloonsPrefab, gm.parentContainer).GetComponent<SparklineBalloons>();
					RDUtils.TranslateX(sparklineBalloons.transform, RoomsXOffset * index);
					break;

				case RDThemeFX.GlassShatter:
					GameObject glassPrefab = game.currentLevel.LoadPublicPrefab("ShatteredGlass/ShatteredGlass");
					glass = glassPrefab.GetComponent<ShatteredGlass>();
					// The shattered glass starts inactive.
					glass.gameObject.SetActive(false);
					break;
			}
		}
		// Every effect created above starts disabled.
		DisableAllThemeFX();
	}

	/// <summary>
	/// Calls DisableThemeFX once for each flag in preloadedVFX, in set order.
	/// </summary>
	public void DisableAllThemeFX()
	{
		foreach (RDThemeFX fx in preloadedVFX)
		{
			DisableThemeFX(fx);
		}
	}

}
