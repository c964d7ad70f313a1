/*
 * Maps a room's render texture onto its screen quad, masks that quad, lays out the room's rows and
 * the two players' horizontal hit strips, and switches the room's theme backgrounds and camera
 * effects. UpdateRenderTextureQuadUVs splits the pivot scale between texture sampling and the
 * camera, then reapplies either the room mask or the current frame of the animated mask textures
 * set by ShowMasks. RepositionRowsAndStrips places the visible rows of this room, fills
 * playerBounds, and tweens the strip edge fields that UpdateHitStripPosition reads when it draws
 * the strips. ShowThemeBackgrounds first hides every background and resets shared effects, then
 * turns on only what the chosen theme uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public partial class RDRoom : RDBase
{
	/// <summary>
	/// Returns early when there is no quad, so in that case neither the mask nor
	/// EnableRenderingDependingOnRoomSize is updated.
	/// </summary>
	private void UpdateRenderTextureQuadUVs()
	{
		if (renderQuad == null)
		{
			return;
		}
		// Absolute values make a mirrored (negative) pivot scale sample the same amount of texture
		// as an unmirrored one.
		float scaleX = Mathf.Abs(renderQuadPivot.localScale.x);
		float scaleY = Mathf.Abs(renderQuadPivot.localScale.y);
		// Exactly one of the texture or the camera absorbs the pivot scale. Real scales the camera
		// and leaves the texture whole, and Center crops the texture with the camera at 1.
		if (contentMode == ContentMode.Real)
		{
			quadMaterial.mainTextureScale = Vector2.one;
			quadMaterial.mainTextureOffset = Vector2.zero;
			rdCamera.customScale = new Vector2(scaleX, scaleY);
		}
		else if (contentMode == ContentMode.Center)
		{
			quadMaterial.mainTextureScale = new Vector2(scaleX, scaleY);
			// Center samples only the centred part of the texture that matches the pivot scale.
			// With a scale of 0.5 the offset is 0.25, so the middle half is shown, and
			// yOffsetVisible shifts it vertically.
			quadMaterial.mainTextureOffset = new Vector2((1f - scaleX) / 2f, (1f - scaleY) / 2f + yOffsetVisible);
			rdCamera.customScale = Vector2.one;
		}
		else if (contentMode == ContentMode.AspectFill)
		{
			// AspectFill scales neither the texture nor the camera, so the full texture is
			// stretched over the quad as it is.
			quadMaterial.mainTextureScale = Vector2.one;
			quadMaterial.mainTextureOffset = Vector2.zero;
			rdCamera.customScale = Vector2.one;
		}
		else
		{
			RDBaseDllDummy.printesw(string.Format("RDRoom: {0} content mode not supported.", contentMode));
		}
		// A room mask set through SetRoomMask takes priority, and the animated textures from
		// ShowMasks are used only while roomMask is null.
		if (roomMask != null)
		{
			SetMask(roomMask);
		}
		else if (maskTextures != null && maskTextures.Length != 0)
		{
			// The frame is elapsed DSP time times game speed times maskFps, wrapped by the frame
			// count. For example, 2.5 s at speed 1 and 4 fps with 3 textures gives 10 % 3 = 1, so
			// frame 1. With maskFps 0, the ShowMasks default, the product is 0 and frame 0 is
			// always shown.
			int texHorse = (int)Math.Floor((AudioSettings.dspTime - initialTime) * (double)RDTime.speed * (double)maskFps % (double)maskTextures.Length);
			SetMask(maskTextures[texHorse]);
		}
		EnableRenderingDependingOnRoomSize();
	}

	public void SetMask(Texture mask)
	{
		quadMaterial.SetTexture("_MaskTex", mask);
	}

	/// <summary>
	/// Only indices 0 to 3 are accepted. The mask is the other room's live render texture, kept in
	/// roomMask so that every UpdateRenderTextureQuadUVs call applies it again.
	/// </summary>
	public void SetRoomMask(int room)
	{
		if (room < 0 || room > 3)
		{
			printe("Invalid room index!");
			return;
		}
		roomMask = game.rooms[room].renderTexture;
		SetMask(roomMask);
	}

	public void SetColorMask(Color color, float cutoff, float feathering)
	{
		quadMaterial.SetColor("_KeyColor", color);
		quadMaterial.SetFloat("_ColorCutoff", cutoff);
		// The shader receives the upper edge of the feather band, not its width. A cutoff of 0.3
		// with feathering 0.1 sends 0.4.
		quadMaterial.SetFloat("_ColorFeathering", cutoff + feathering);
	}

	/// <summary>
	/// Only the first element is checked for null. Storing the dspTime start lets
	/// UpdateRenderTextureQuadUVs count frames from this call, and the object and component are
	/// switched on. roomMask is not cleared here, so a room mask that is already set still hides
	/// these textures.
	/// </summary>
	public void ShowMasks(Texture2D[] textures, FilterMode filterMode = FilterMode.Point, float fps = 0f)
	{
		if (textures == null || textures.Length == 0 || textures[0] == null)
		{
			Debug.LogWarning("SetRoomMask(): texture is null");
			return;
		}
		maskTextures = textures;
		initialTime = AudioSettings.dspTime;
		base.gameObject.SetActive(true);
		base.enabled = true;
		maskFps = fps;
		foreach (Texture2D texHorse in textures)
		{
			texHorse.filterMode = filterMode;
		}
	}

	/// <summary>
	/// The shader switches in these setters take an int, 1 for on and 0 for off.
	/// </summary>
	public void SetMaskAlphaMode(bool inverted)
	{
		quadMaterial.SetInt("_InvertMaskAlpha", inverted ? 1 : 0);
	}

	public void SetPremultiplyAlpha(bool enabled)
	{
		quadMaterial.SetInt("_Premultiply", enabled ? 1 : 0);
	}

	public void SetUsingMask(bool usingMask)
	{
		quadMaterial.SetInt("_UsingMask", usingMask ? 1 : 0);
	}

	public void SetUsingChromakey(bool usingChromakey)
	{
		quadMaterial.SetInt("_UsingChromaKey", usingChromakey ? 1 : 0);
	}

	/// <summary>
	/// Rows count only when they have an entity, are not Hidden and are not customPosition. In
	/// two-player mode they are grouped by player in GC.MultiplayerRowOrder, and a human player
	/// with no rows in a single-room level gets a null placeholder, unless
	/// dontAddEmptyStripsForPlayers is set, so their strip still gets a slot.
	/// </summary>
	public void RepositionRowsAndStrips(bool instant)
	{
		List<Row> visibleRows = new List<Row>(perspectiveSegmentCount);
		foreach (Row row in game.rows)
		{
			if (!(row.ent == null) && row.ent.appearance != RowVisibilityMode.Hidden && !row.ent.customPosition)
			{
				visibleRows.Add(row);
			}
		}
		// OrderBy is a stable sort, so rows with equal sortDepth keep their game.rows order.
		visibleRows = (from x in visibleRows
			orderby x.ent.sortDepth
			select x).ToList();
		LevelBase currentLevel = game.currentLevel;
		// Indexed by the integer value of RDPlayer. The strip edges below read slots 0 and 1 as
		// the top two player groups.
		int[] rowCountsPerPlayer = new int[3];
		List<Row> visibleRowsInThisRoom = new List<Row>();
		if (GC.twoPlayerMode)
		{
			foreach (RDPlayer player in GC.MultiplayerRowOrder)
			{
				foreach (Row playerRow in visibleRows)
				{
					if (playerRow.GetCurrentPlayer() == player && playerRow.room == index)
					{
						rowCountsPerPlayer[(int)player]++;
						visibleRowsInThisRoom.Add(playerRow);
					}
				}
				if (!currentLevel.multiroom && !currentLevel.dontAddEmptyStripsForPlayers && player != RDPlayer.CPU && rowCountsPerPlayer[(int)player] == 0)
				{
					rowCountsPerPlayer[(int)player]++;
					visibleRowsInThisRoom.Add(null);
				}
			}
		}
		else
		{
			foreach (Row roomRow in visibleRows)
			{
				if (roomRow.room == index)
				{
					visibleRowsInThisRoom.Add(roomRow);
				}
			}
		}
		// If the rows fit they use the standard 42 spacing. Otherwise the spacing is shrunk to
		// fill the room less the margin. For example, 10 rows need 9*42+20 = 398, and in a room
		// 300 high the spacing becomes round(280/9) = 31.
		if (currentLevel.multiroom && rowSeparationTiedToRoomHeight)
		{
			float margin = 20f;
			float neededHeight = (float)(visibleRowsInThisRoom.Count - 1) * 42f + margin;
			float roomHeight = renderQuadPivot.transform.localScale.y * (float)Vfx.RDHeight;
			verticalRowSpacing = ((!(neededHeight < roomHeight)) ? Mathf.RoundToInt((roomHeight - margin) / (float)(visibleRowsInThisRoom.Count - 1)) : 42);
		}
		int rowIndex = 0;
		foreach (Row visibleRow in visibleRowsInThisRoom)
		{
			// Rows are centred on half the screen height, with the first at the top. With 3 rows
			// at spacing 42 they sit at H/2+42, H/2 and H/2-42. Null placeholders still advance
			// rowIndex, so their slot stays empty.
			double height = (double)((float)Vfx.RDHeight / 2f + (float)verticalRowSpacing * 0.5f * (float)(visibleRowsInThisRoom.Count - 1)) - (double)verticalRowSpacing * (double)rowIndex;
			if (visibleRow != null)
			{
				visibleRow.ent.Reposition((int)height, instant);
			}
			rowIndex++;
		}
		// y holds the strips' horizontal centre. It starts at half the width and later becomes the
		// first row's world x.
		int y = Vfx.RDWidthInt / 2;
		if (GC.twoPlayerMode)
		{
			for (int j = 0; j < playerBounds.Length; j++)
			{
				playerBounds[j] = new Range(-10000f, 10000f);
			}
			int numRows = visibleRowsInThisRoom.Count;
			int halfSpacing = verticalRowSpacing / 2;
			int firstRowY = (int)((float)Vfx.RDHeight / 2f + (float)verticalRowSpacing * 0.5f * (float)(numRows - 1));
			int rowsCounted = 0;
			// Each player's vertical range sits directly below the previous one, because max is
			// the previous min. An empty player gets a zero-width range, and the group that uses
			// up the last rows is open downward to -10000. Example with rows 2+1 at spacing 42:
			// firstRowY = H/2+42, so player 0's min is H/2+42-42-21 = H/2-21, and player 1 spans
			// from -10000 to H/2-21.
			for (int k = 0; k < playerBounds.Length; k++)
			{
				playerBounds[k] = new Range(-10000f, 10000f);
				if (k > 0)
				{
					playerBounds[k].max = playerBounds[k - 1].min;
				}
				int playerRowCount = rowCountsPerPlayer[k];
				if (playerRowCount == 0)
				{
					playerBounds[k].min = playerBounds[k].max;
				}
				else if (rowsCounted + playerRowCount == numRows)
				{
					playerBounds[k].min = -10000f;
				}
				else if (rowsCounted > 0)
				{
					playerBounds[k].min = playerBounds[k].max - playerRowCount * verticalRowSpacing;
				}
				else
				{
					playerBounds[k].min = firstRowY - (playerRowCount - 1) * verticalRowSpacing - halfSpacing;
				}
				rowsCounted += playerRowCount;
			}
			if (numRows > 0)
			{
				// If the first slot is a placeholder, the method returns before
				// RepositionHorizontalStrips, so the strips keep their previous positions.
				if (visibleRowsInThisRoom[0] == null)
				{
					return;
				}
				y = (int)visibleRowsInThisRoom[0].ent.transform.position.x;
			}
			// The top edge is half a spacing above the first row. The middle edge drops by player
			// 0's rows and the bottom edge drops further by player 1's. With 2+1 rows at 42 the
			// edges are H/2+63, H/2-21 and H/2-63, passed in bottom, middle, top order.
			int yTop = halfSpacing + firstRowY;
			int top = halfSpacing + firstRowY - rowCountsPerPlayer[0] * verticalRowSpacing;
			int y3 = halfSpacing + firstRowY - (rowCountsPerPlayer[0] + rowCountsPerPlayer[1]) * verticalRowSpacing;
			RepositionHorizontalStrips(y, y3, top, yTop, instant);
		}
		else
		{
			// With one player all three edges collapse to mid-height, so both strips have zero
			// height.
			int r = (int)((float)Vfx.RDHeight / 2f);
			RepositionHorizontalStrips(y, r, r, r, instant);
		}
	}

	/// <summary>
	/// Each strip is 800 units wide around xPlayerStrip. P1 runs from the middle edge to the top
	/// edge and P2 from the bottom edge to the middle edge.
	/// </summary>
	private void UpdateHitStripPosition()
	{
		int xOffset = xPlayerStrip;
		int playbackSize = 400;
		// In a Level_Lesmis room with a single row, only the owner's strip is drawn, centred on
		// that row and one row spacing high. The other strip is collapsed to a zero rectangle.
		if (game.currentLevel is Level_Lesmis && rowContainer.childCount == 1)
		{
			int y = (int)firstRow.transform.position.y;
			int xOffset2 = verticalRowSpacing / 2;
			xOffset = (int)firstRow.transform.position.x;
			if (firstRow.row.multiplayer == RDPlayer.Player1)
			{
				playerStripP1.SetSquareGlobal(xOffset - playbackSize, y - xOffset2, xOffset + playbackSize, y + xOffset2);
				playerStripP2.SetSquareGlobal(0, 0, 0, 0);
				return;
			}
			playerStripP1.SetSquareGlobal(0, 0, 0, 0);
			playerStripP2.SetSquareGlobal(xOffset - playbackSize, y - xOffset2, xOffset + playbackSize, y + xOffset2);
		}
		else
		{
			playerStripP1.SetSquareGlobal(xOffset - playbackSize, yPlayerStripMiddle, xOffset + playbackSize, yPlayerStripTop);
			playerStripP2.SetSquareGlobal(xOffset - playbackSize, yPlayerStripBottom, xOffset + playbackSize, yPlayerStripMiddle);
		}
	}

	/// <summary>
	/// The x position is applied at once, while the three y edges are tweened over
	/// RDCalibration.latency seconds. Earlier tweens are killed first so two tweens never drive the
	/// same field. y1 goes to the bottom edge, y2 to the middle edge and y3 to the top edge.
	/// </summary>
	public void RepositionHorizontalStrips(int x0, int y1, int y2, int y3, bool instant = false)
	{
		xPlayerStrip = x0;
		if (topHorizontalStripTween != null)
		{
			topHorizontalStripTween.Kill();
		}
		if (middleHorizontalStripTween != null)
		{
			middleHorizontalStripTween.Kill();
		}
		if (bottomHorizontalStripTween != null)
		{
			bottomHorizontalStripTween.Kill();
		}
		topHorizontalStripTween = DOTween.To(() => yPlayerStripTop, delegate(int x)
		{
			yPlayerStripTop = x;
		}, y3, RDCalibration.latency);
		middleHorizontalStripTween = DOTween.To(() => yPlayerStripMiddle, delegate(int x)
		{
			yPlayerStripMiddle = x;
		}, y2, RDCalibration.latency);
		bottomHorizontalStripTween = DOTween.To(() => yPlayerStripBottom, delegate(int x)
		{
			yPlayerStripBottom = x;
		}, y1, RDCalibration.latency);
	}

	public void SetHorizontalStripsVisible(bool visible)
	{
		playerStripP1.gameObject.SetActive(visible);
		playerStripP2.gameObject.SetActive(visible);
	}

	/// <summary>
	/// Stops at the first row in this room that the player currently controls and that reports
	/// beats within the margin. It returns false when there is none.
	/// </summary>
	public bool HasAnyBeatWithinMargin(RDPlayer player)
	{
		foreach (Row row in game.rows)
		{
			if (row.room == index && row.GetCurrentPlayer() == player && row.hasBeatsWithinMargin)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unassigned environment objects are skipped through ?. . Clearing activeBackground means
	/// that, after this call, the scroll reset in ShowThemeBackgrounds does not run against a
	/// background that was hidden here.
	/// </summary>
	public void HideAllThemeBackgrounds()
	{
		foreach (List<Background> backgrounds in themeBackgroundsList)
		{
			foreach (Background background in backgrounds)
			{
				background.visible = false;
			}
		}
		coffeeShop?.SetActive(value: false);
		samuraiWard?.SetActive(value: false);
		train?.SetActive(value: false);
		garden?.SetActive(value: false);
		rooftop?.SetActive(value: false);
		tutorialBg?.SetActive(value: false);
		hospitalWard?.SetActive(value: false);
		basement?.SetActive(value: false);
		coleWard?.SetActive(value: false);
		boyWard?.SetActive(value: false);
		girlWard?.SetActive(value: false);
		rollerDisco?.SetActive(value: false);
		athleteWard?.SetActive(value: false);
		proceduralTree?.SetActive(value: false);
		recordsRoom?.SetActive(value: false);
		airport?.SetActive(value: false);
		abandonedWard?.SetActive(value: false);
		activeBackground = null;
	}

	/// <summary>
	/// Returns the room to its baseline look: no row sprite mode, rain, vignette, blooms,
	/// kaleidoscope, voxel or space modes, colour curves or row reflections, and a SolidColor
	/// clear. With paintRows false the row sprite mode is left unchanged.
	/// </summary>
	public void DisableThemeGeneralEffects(bool paintRows = true)
	{
		if (paintRows)
		{
			Vfx.SetSpriteMode(SpriteMode.None, Color.white, index, 1f);
		}
		RDUtils.DisableComponent<CameraFilterPack_Atmosphere_Rain_Pro>(camera);
		SetVignette(false);
		camBloom.enabled = false;
		if (emberBloom != null)
		{
			emberBloom.enabled = false;
		}
		if (crossBloom != null)
		{
			crossBloom.enabled = false;
		}
		kaleidoscopeMode = false;
		kaleidoscopeModeCross = false;
		kaleidoscopeModeEmbers = false;
		rotatingVoxelMode = false;
		spaceMode = false;
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.GetComponent<ColorCorrectionCurves>().enabled = false;
		game.currentLevel.DisableRowReflections(index);
	}

	/// <summary>
	/// The order of steps matters. The old scroll is undone using the previous theme, everything is
	/// hidden and reset, and only then does the switch enable this theme's objects and set
	/// rowsX/rowsY, backgroundList, currentEnvironment and activeBackground. variant selects the
	/// alternate look of a base theme, such as night for 1.
	/// </summary>
	public void ShowThemeBackgrounds(RDTheme theme, bool disableEffects = true, bool hideOtherBackgrounds = true, bool affectRowContainers = true, bool firstRowOnFloorHack = false, bool paintRows = true, int variant = 0)
	{
		scrollTween.Kill();
		// defaultPositions is read with the old currentTheme, which is why this runs before
		// currentTheme is reassigned.
		if (scrolledPosition != 0f && activeBackground != null && currentTheme != theme)
		{
			ResetScroll(defaultPositions[currentTheme]);
			scrolledPosition = 0f;
		}
		if (hideOtherBackgrounds)
		{
			HideAllThemeBackgrounds();
		}
		if (disableEffects)
		{
			DisableThemeGeneralEffects(paintRows);
		}
		// DOKill returns the number of tweens it stopped, so the container is snapped back to the
		// origin only if it was moving.
		if (rowContainer.DOKill() > 0)
		{
			rowContainer.localPosition = Vector2.zero;
		}
		float rowsX = 0f;
		float rowsY = 0f;
		List<Background> backgroundList = null;
		currentEnvironment = null;
		currentTheme = theme;
		// The depth is reset to 0 for every theme, and only Basement sets it again, to -100.
		SetCustomBackgroundDepth(0);
		switch (theme)
		{
		case RDTheme.Intimate:
		case RDTheme.IntimateSimple:
			camera.backgroundColor = RDUtils.ARGBToColor(RDPresetColors.Peach);
			SetRowSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.2f), 1f);
			SetVignette(true);
			// The plain Intimate theme with variant 0 shows no background list, only the peach
			// clear colour and the rain filter.
			if (variant == 1 || theme == RDTheme.IntimateSimple)
			{
				backgroundList = tblIntimateSimple;
			}
			else
			{
				RDUtils.GetOrAddComponent<CameraFilterPack_Atmosphere_Rain_Pro>(camera).enabled = true;
			}
			break;
		case RDTheme.InsomniacDay:
		case RDTheme.InsomniacNight:
			// Only InsomniacDay with variant 0 gets the day bloom. InsomniacDay with any other
			// variant, and InsomniacNight, get the night list and bloom.
			if (theme == RDTheme.InsomniacDay && variant == 0)
			{
				backgroundList = tblInsomniac;
				camBloom.enabled = true;
				camBloom.Tint = RDUtils.RGBAToColor(4284618239u);
				camBloom.Threshold = 0.4f;
				camBloom.KernelSize = 59f;
				camBloom.MasterAmount = 2.18f;
				SetRowSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.6f), 1f);
				SetVignette(true);
			}
			else
			{
				backgroundList = tblInsomniacN;
				camBloom.enabled = true;
				camBloom.Tint = RDUtils.RGBAToColor(641858559u);
				camBloom.Threshold = 0.14f;
				camBloom.KernelSize = 74.9f;
				camBloom.MasterAmount = 3.36f;
				SetVignette(true);
				SetRowSpriteMode(SpriteMode.Glow, Color.white.WithAlpha(0.6f), 1f);
			}
			break;
		case RDTheme.Matrix:
			backgroundList = tblMatrix;
			kaleidoscopeMode = false;
			kaleidoscopeModeEmbers = false;
			kaleidoscopeModeCross = false;
			// Matrix backgrounds start fully transparent, and their alpha then follows the volume
			// tracker. The tracker is created only on the first call and reused afterwards.
			foreach (Background matrixBackground in backgroundList)
			{
				matrixBackground.SetAlphaWithoutCoroutine(0f);
			}
			if (volTrackerMatrix == null)
			{
				volTrackerMatrix = scrVolumeTracker.Add(delegate(float x)
				{
					SetBackgroundAlphaGlobally(x);
				}, 0f, 5f);
			}
			SetRowSpriteMode(SpriteMode.Glow, Color.white, 0.75f);
			break;
		case RDTheme.NeonMuseum:
			AddThemeFX(RDThemeFX.RowGlowWhite);
			backgroundList = tblNeonMuseum;
			break;
		case RDTheme.CrossesStraight:
		case RDTheme.CrossesFalling:
		{
			AddThemeFX(RDThemeFX.RowGlowWhite);
			kaleidoscopeModeCross = true;
			kaleidoscopeModeEmbers = true;
			emberBloom.enabled = true;
			embers.kaleidoCam.GetComponent<VideoBloom>().Tint = RDUtils.RGBAToColor(3277018111u);
			// Unless infiniteZoom is on, the room camera clears only depth, so the kaleidoscope
			// camera, one depth lower and writing to the same renderTexture, renders first and
			// shows underneath.
			camera.clearFlags = ((!Vfx.infiniteZoom) ? CameraClearFlags.Depth : CameraClearFlags.SolidColor);
			mKaleidoscopeCross.kaleidoCam.depth = camera.depth - 1f;
			mKaleidoscopeCross.kaleidoCam.targetTexture = renderTexture;
			mKaleidoscopeCross.particleSystems[2].gameObject.SetActive(value: true);
			embers.particleSystems[0].gameObject.SetActive(value: true);
			// The falling look swaps particle system 0 for particle system 1.
			bool falling = theme == RDTheme.CrossesFalling || variant == 1;
			mKaleidoscopeCross.particleSystems[0].gameObject.SetActive(!falling);
			mKaleidoscopeCross.particleSystems[1].gameObject.SetActive(falling);
			break;
		}
		case RDTheme.OrientalTechno:
			samuraiWard.SetActive(value: true);
			// A lifted comparison with null data gives false, so levels without data get the
			// current version.
			samuraiWard.GetComponent<RDSamuraiWard>().SetOldVersion(game.currentLevel.data?.settings.version <= 41);
			break;
		case RDTheme.TrainDay:
		case RDTheme.TrainNight:
		case RDTheme.DesertDay:
		case RDTheme.DesertNight:
		{
			train.SetActive(value: true);
			bool night = variant == 1 || theme == RDTheme.TrainNight || theme == RDTheme.DesertNight;
			trainComp.SetNightMode(night);
			bool showTrain = theme == RDTheme.TrainDay || theme == RDTheme.TrainNight;
			trainComp.ToggleTrain(showTrain);
			currentEnvironment = train.GetComponent<RDTrain>();
			activeBackground = train;
			break;
		}
		case RDTheme.Tutorial:
			camera.backgroundColor = RDUtils.RGBAToColor(3803847935u);
			tutorialBg.SetActive(value: true);
			tutorialBg.GetComponent<RDTutorial>().SetNotesColor(RDUtils.RGBAToColor(3802275071u));
			SetRowSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.2f), 1f);
			break;
		case RDTheme.Kaleidoscope:
			camera.backgroundColor = Color.black;
			kaleidoscopeMode = true;
			break;
		case RDTheme.PoliticiansRally:
			camera.backgroundColor = Color.black;
			backgroundList = tblPoliticiansRally;
			rowsY = -20f;
			SetRowSpriteMode(SpriteMode.Outline, Color.black, 0.75f);
			break;
		case RDTheme.Rooftop:
		case RDTheme.RooftopSummer:
		case RDTheme.RooftopAutumn:
		{
			rooftop.SetActive(value: true);
			RDTheme rooftopTheme = theme;
			// For the base Rooftop theme, variant 1 maps to summer and 2 to autumn, and any other
			// variant stays Rooftop. The explicit season themes ignore variant.
			if (theme == RDTheme.Rooftop)
			{
				switch (variant)
				{
				case 1:
					rooftopTheme = RDTheme.RooftopSummer;
					break;
				case 2:
					rooftopTheme = RDTheme.RooftopAutumn;
					break;
				}
			}
			rooftop.GetComponent<RDRooftop>().SetMode(RDRooftop.ModeFromTheme(rooftopTheme));
			currentEnvironment = rooftop.GetComponent<RDRooftop>();
			break;
		}
		case RDTheme.CubesFalling:
		case RDTheme.CubesFallingNiceBlue:
			AddThemeFX(RDThemeFX.RowGlowWhite);
			kaleidoscopeModeCross = true;
			camera.clearFlags = ((!Vfx.infiniteZoom) ? CameraClearFlags.Depth : CameraClearFlags.SolidColor);
			mKaleidoscopeCross.kaleidoCam.depth = camera.depth - 1f;
			mKaleidoscopeCross.kaleidoCam.targetTexture = renderTexture;
			mKaleidoscopeCross.particleSystems[3].gameObject.SetActive(value: true);
			camera.backgroundColor = RDUtils.RGBAToColor(3824741631u);
			// Particle system 3 is always on. System 0, the bloom tints and the vignette are added
			// only for the blue form.
			if (variant == 1 || theme == RDTheme.CubesFallingNiceBlue)
			{
				mKaleidoscopeCross.particleSystems[0].gameObject.SetActive(value: true);
				embers.kaleidoCam.GetComponent<VideoBloom>().Tint = RDUtils.RGBAToColor(160676095u);
				mKaleidoscopeCross.kaleidoCam.GetComponent<VideoBloom>().Tint = RDUtils.RGBAToColor(10274303u);
				SetVignette(true);
			}
			break;
		case RDTheme.Sky:
		case RDTheme.NightSky:
			// Both branches use tblSky and differ only in their bloom and row sprite settings.
			if (theme == RDTheme.Sky && variant == 0)
			{
				backgroundList = tblSky;
				camBloom.enabled = true;
				camBloom.Tint = RDUtils.RGBAToColor(4284618239u);
				camBloom.Threshold = 0.4f;
				camBloom.KernelSize = 59f;
				camBloom.MasterAmount = 2.18f;
				SetRowSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.6f), 1f);
				SetVignette(true);
			}
			else
			{
				backgroundList = tblSky;
				camBloom.enabled = true;
				camBloom.Tint = RDUtils.RGBAToColor(641858559u);
				camBloom.Threshold = 0.14f;
				camBloom.KernelSize = 74.9f;
				camBloom.MasterAmount = 3.36f;
				SetVignette(true);
				SetRowSpriteMode(SpriteMode.Glow, Color.white.WithAlpha(0.6f), 1f);
			}
			break;
		case RDTheme.BackAlley:
		{
			backgroundList = tblBackAlley;
			RDUtils.GetOrAddComponent<ColorCorrectionCurves>(camera).enabled = true;
			SetRowSpriteMode(SpriteMode.Glow, Color.white, 0.75f);
			camBloom.enabled = true;
			camBloom.Tint = RDUtils.RGBAToColor(4002800127u);
			camBloom.Threshold = 0.24f;
			camBloom.KernelSize = 42.9f;
			camBloom.MasterAmount = 0.94f;
			camBloom.MediumKernelScale = 1.9f;
			camBloom.LargeKernelScale = 3.8f;
			SetVignette(true);
			break;
		}
		case RDTheme.HallOfMirrors:
			camera.clearFlags = CameraClearFlags.Depth;
			break;
		case RDTheme.CoffeeShop:
		case RDTheme.CoffeeShopNight:
			coffeeShop.SetActive(value: true);
			coffeeShop.GetComponent<RDCoffeeShop>().SetNight(variant == 1 || theme == RDTheme.CoffeeShopNight);
			break;
		case RDTheme.Garden:
		case RDTheme.GardenNight:
			garden.SetActive(value: true);
			gardenComp.SetNightMode(variant == 1 || theme == RDTheme.GardenNight);
			game.currentLevel.EnableRowReflections(index);
			currentEnvironment = gardenComp;
			break;
		case RDTheme.HospitalWard:
		case RDTheme.HospitalWardNight:
		{
			hospitalWard.SetActive(value: true);
			RDMainWard mainWard = hospitalWard.GetComponent<RDMainWard>();
			mainWard.SetNightMode(variant == 1 || theme == RDTheme.HospitalWardNight);
			mainWard.scrollRoom = index;
			// The ward is placed at wardX + (index-2)*hospitalRoomOffset, while the stored default
			// is wardX - 2*hospitalRoomOffset. The two agree only for room 0; room 2, for example,
			// is placed at wardX.
			int baseX = 1024;
			int roomOffset = (index - 2) * hospitalRoomOffset;
			float wardX = baseX + RoomsXOffset * index;
			hospitalWard.transform.localPosition = new Vector3(wardX + (float)roomOffset, 99f, -50f);
			defaultPositions[theme] = wardX + (float)(hospitalRoomOffset * -2);
			rowsY = -40f;
			currentEnvironment = hospitalWard.GetComponent<RDMainWard>();
			activeBackground = hospitalWard;
			break;
		}
		case RDTheme.PaigeOffice:
		{
			hospitalWard.SetActive(value: true);
			RDMainWard officeWard = hospitalWard.GetComponent<RDMainWard>();
			hospitalWard.GetComponent<RDMainWard>().SetNightMode(false);
			officeWard.scrollRoom = index;
			int baseX = 1024;
			int officeOffset = -630;
			// The office reuses the hospital ward in day mode with a fixed -630 x shift, and it
			// writes no defaultPositions entry.
			hospitalWard.transform.localPosition = new Vector3(baseX + RoomsXOffset * index + officeOffset, 99f, -50f);
			currentEnvironment = hospitalWard.GetComponent<RDMainWard>();
			activeBackground = hospitalWard;
			break;
		}
		case RDTheme.Basement:
			basement.SetActive(value: true);
			// Both basement characters are hidden, and the background is drawn at custom depth
			// -100.
			basement.GetComponent<RDBasement>().typingIan.SetActive(value: false);
			basement.GetComponent<RDBasement>().paige.SetActive(value: false);
			SetCustomBackgroundDepth(-100);
			currentEnvironment = basement.GetComponent<RDBasement>();
			activeBackground = basement;
			break;
		case RDTheme.ColeWardNight:
		case RDTheme.ColeWardSunrise:
			coleWard.SetActive(value: true);
			// SetMode gets true only for ColeWardNight with variant 0.
			coleWard.GetComponent<RDHoodieBoyWard>().SetMode(variant == 0 && theme == RDTheme.ColeWardNight);
			break;
		case RDTheme.BoyWard:
			boyWard.SetActive(value: true);
			break;
		case RDTheme.GirlWard:
			girlWard.SetActive(value: true);
			break;
		case RDTheme.Skyline:
		case RDTheme.SkylineBlue:
		{
			bool defaultSkyline = theme == RDTheme.Skyline && variant == 0;
			backgroundList = (defaultSkyline ? tblSkyline : tblSkylineBlue);
			break;
		}
		case RDTheme.RollerDisco:
		{
			rollerDisco.SetActive(value: true);
			RDRollerDisco rollerDiscoComp = rollerDisco.GetComponent<RDRollerDisco>();
			// The scroll speed is zeroed and the position is refreshed at once, so the disco
			// starts still.
			rollerDiscoComp.scrollSpeed = 0f;
			rollerDiscoComp.UpdatePosition();
			activeBackground = rollerDisco;
			break;
		}
		case RDTheme.Stadium:
		case RDTheme.StadiumStormy:
		case RDTheme.AthleteWard:
		case RDTheme.AthleteWardNight:
		{
			athleteWard.SetActive(value: true);
			RDAthleteWard rdAthleteWard = athleteWard.GetComponent<RDAthleteWard>();
			// Night is set only for AthleteWard with variant 1 or AthleteWardNight, and storm only
			// for Stadium with variant 1 or StadiumStormy. The stadium themes use
			// stadiumEnvironment as the current environment.
			bool isStadium = theme == RDTheme.Stadium || theme == RDTheme.StadiumStormy;
			rdAthleteWard.SetStadium(isStadium);
			rdAthleteWard.SetNightMode(theme == RDTheme.AthleteWard && variant == 1 || theme == RDTheme.AthleteWardNight);
			rdAthleteWard.SetStorm(theme == RDTheme.Stadium && variant == 1 || theme == RDTheme.StadiumStormy);
			rowsY = -6f;
			currentEnvironment = (isStadium ? rdAthleteWard.stadiumEnvironment : rdAthleteWard);
			activeBackground = athleteWard;
			break;
		}
		case RDTheme.ProceduralTree:
			proceduralTree.SetActive(value: true);
			break;
		case RDTheme.RecordsRoom:
			recordsRoom.SetActive(value: true);
			activeBackground = recordsRoom;
			break;
		case RDTheme.Airport:
			airport.SetActive(value: true);
			activeBackground = airport;
			break;
		case RDTheme.AbandonedWard:
			abandonedWard.SetActive(value: true);
			activeBackground = abandonedWard;
			break;
		case RDTheme.FloatingHeart:
		case RDTheme.FloatingHeartWithCubes:
		case RDTheme.FloatingHeartBroken:
		case RDTheme.FloatingHeartBrokenWithCubes:
		{
			AddThemeFX(RDThemeFX.RowGlowWhite);
			rotatingVoxelMode = true;
			camera.clearFlags = ((!Vfx.infiniteZoom) ? CameraClearFlags.Depth : CameraClearFlags.SolidColor);
			voxelObj.kaleidoCam.depth = camera.depth - 1f;
			voxelObj.kaleidoCam.targetTexture = renderTexture;
			// Both FloatingHeart forms use the whole heart and both Broken forms the broken one.
			// Cubes come from the WithCubes themes or from variant 1.
			RotatingVoxelMode mode = ((theme == RDTheme.FloatingHeart || theme == RDTheme.FloatingHeartWithCubes) ? RotatingVoxelMode.Heart : RotatingVoxelMode.BrokenHeart);
			voxelObj.SetVoxelMode(mode);
			bool withCubes = variant == 1 || theme == RDTheme.FloatingHeartWithCubes || theme == RDTheme.FloatingHeartBrokenWithCubes;
			voxelObj.SetCubeMode(withCubes);
			camera.backgroundColor = RDUtils.RGBAToColor(570425599u);
			break;
		}
		case RDTheme.ZenGarden:
			rotatingVoxelMode = true;
			camera.clearFlags = ((!Vfx.infiniteZoom) ? CameraClearFlags.Depth : CameraClearFlags.SolidColor);
			voxelObj.kaleidoCam.depth = camera.depth - 1f;
			voxelObj.kaleidoCam.targetTexture = renderTexture;
			voxelObj.SetVoxelMode(RotatingVoxelMode.ZenGarden);
			voxelObj.SetCubeMode(false);
			break;
		case RDTheme.Space:
			spaceMode = true;
			// The depths of -2 and -1 make the space camera draw first, then the stars, then the
			// room camera over both into the same texture.
			spaceBackground.mainCam.depth = camera.depth - 2f;
			spaceBackground.mainCam.targetTexture = renderTexture;
			spaceBackground.starsCam.depth = camera.depth - 1f;
			spaceBackground.starsCam.targetTexture = renderTexture;
			break;
		case RDTheme.Vaporwave:
			backgroundList = tblVaporwave;
			break;
		case RDTheme.None:
			break;
		}
		// Themes that do not set rowsX or rowsY move the containers back to 0.
		if (affectRowContainers)
		{
			SetRowContainerX(rowsX);
			SetRowContainerY(rowsY);
		}
		if (firstRowOnFloorHack)
		{
			// Marking the row customPosition takes it out of RepositionRowsAndStrips' layout. It
			// is pinned at x 35 on the floor height, and the remaining rows are then laid out
			// again without it.
			RowEntity rowEntity = firstRow;
			if (rowEntity != null)
			{
				rowEntity.positionTweenX.Kill();
				rowEntity.positionTweenY.Kill();
				rowEntity.customPosition = true;
				rowEntity.transform.LocalMoveXY(35f + rowsX, (float)Vfx.RDHeight / 2f + rowsY);
				RepositionRowsAndStrips(instant: false);
			}
		}
		// Themes that use objects rather than a background list end here.
		if (backgroundList == null)
		{
			return;
		}
		foreach (Background background in backgroundList)
		{
			background.visible = true;
		}

		// Captures paintRows and index, so a call to this does nothing to the rows when the caller
		// passed paintRows false.
		void SetRowSpriteMode(SpriteMode spriteMode, Color color, float alpha)
		{
			if (paintRows)
			{
				Vfx.SetSpriteMode(spriteMode, color, index, alpha);
			}
		}
	}
}
