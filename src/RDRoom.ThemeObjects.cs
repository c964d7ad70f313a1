/*
 * Drives theme scenery from level events. It tweens procedural-tree parameters, ward and
 * roller-disco scrolling and records-room tints, and switches lights and doors. It also builds a
 * grid mesh and forwards balloon and diamond-particle settings. Most tween methods convert a beat
 * count to seconds with conductor.DurationBeatsToTime, starting at conductor.currentBeat, and
 * parse an easing name into a DOTween Ease. They then tween a field on the component fetched from
 * the theme's GameObject through a getter/setter pair. The tweens started here are not kept, so a
 * second call on the same field runs alongside the first.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using ProceduralTree;
using Path = DG.Tweening.Plugins.Core.PathCore.Path;

public partial class RDRoom : RDBase
{
	[NonSerialized] public int verticalRowSpacing = 42;
	[NonSerialized] public Range[] playerBounds = new Range[3];
	
	[NonSerialized] public Tween[] vertexTweensX = new Tween[4];
	[NonSerialized] public Tween[] vertexTweensY = new Tween[4];
	[NonSerialized] public Dictionary<RDThemeFX, Tween[]> vfxTweens = new Dictionary<RDThemeFX, Tween[]>();

	/// <summary>
	/// Corners of a unit quad centred on the origin, in the order bottom-left, bottom-right,
	/// top-left, top-right.
	/// </summary>
	public Vector3[] currentVertexPositions = new Vector3[]
	{
		new Vector3(-0.5f, -0.5f, 0f),
		new Vector3(0.5f, -0.5f, 0f),
		new Vector3(-0.5f, 0.5f, 0f),
		new Vector3(0.5f, 0.5f, 0f)
	};


	float maskFps = 1f;
	
	private List<GameObject> mShockwaves = new List<GameObject>();
	/// <summary>
	/// Animates one named parameter of the procedural tree from its current value to toValue over
	/// durationInBeats.
	/// </summary>
	public void EditTree(string propertyName, float toValue, float durationInBeats, string easeString)
	{
		var tree = proceduralTree.GetComponent<RDProceduralTree>();
		// If the name does not parse, ease keeps the enum's default value and no error is raised.
		Enum.TryParse<Ease>(easeString, out var ease);
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats);
		// A property name that matches no case starts no tween.
		switch (propertyName)
		{
			case "branchesPerIteration":
				// The int field is tweened as a float and rounded on every step, so the tree only
				// sees whole counts; a tween from 2 to 5 that reaches 3.4 writes 3.
				DOTween.To(() => tree.branchesPerIteration,
						x => tree.branchesPerIteration = Mathf.RoundToInt(x), toValue, dur)
					.SetEase(ease);
				break;

			case "branchesPerDivision":
				DOTween.To(() => tree.branchesPerDivision,
						x => tree.branchesPerDivision = Mathf.RoundToInt(x), toValue, dur)
					.SetEase(ease);
				break;

			case "iterationsPerSecond":
				DOTween.To(() => tree.iterationsPerSecond,
						x => tree.iterationsPerSecond = x, toValue, dur)
					.SetEase(ease);
				break;

			case "thickness":
				DOTween.To(() => tree.thickness,
						x => tree.thickness = x, toValue, dur)
					.SetEase(ease);
				break;

			case "targetLength":
				DOTween.To(() => tree.targetLength,
						x => tree.targetLength = x, toValue, dur)
					.SetEase(ease);
				break;

			case "maxDeviation":
				DOTween.To(() => tree.maxDeviation,
						x => tree.maxDeviation = x, toValue, dur)
					.SetEase(ease);
				break;

			case "angle":
				DOTween.To(() => tree.angle,
						x => tree.angle = x, toValue, dur)
					.SetEase(ease);
				break;

			case "camAngle":
				DOTween.To(() => tree.camAngle,
						x => tree.camAngle = x, toValue, dur)
					.SetEase(ease);
				break;

			case "camDistance":
				DOTween.To(() => tree.camDistance,
						x => tree.camDistance = x, toValue, dur)
					.SetEase(ease);
				break;

			case "camDegreesPerSecond":
				DOTween.To(() => tree.camDegreesPerSecond,
						x => tree.camDegreesPerSecond = x, toValue, dur)
					.SetEase(ease);
				break;

			case "camSpeed":
				DOTween.To(() => tree.camSpeed,
						x => tree.camSpeed = x, toValue, dur)
					.SetEase(ease);
				break;

			case "pulseIntensity":
				DOTween.To(() => tree.pulseIntensity,
						x => tree.pulseIntensity = x, toValue, dur)
					.SetEase(ease);
				break;

			case "pulseRate":
				DOTween.To(() => tree.pulseRate,
						x => tree.pulseRate = x, toValue, dur)
					.SetEase(ease);
				break;

			case "pulseWavelength":
				DOTween.To(() => tree.pulseWavelength,
						x => tree.pulseWavelength = x, toValue, dur)
					.SetEase(ease);
				break;
			case "pulsePhase":
				DOTween.To(() => tree.pulsePhase,
						x => tree.pulsePhase = x, toValue, dur)
					.SetEase(ease);
				break;
		}
	}
	
	/// <summary>
	/// Tweens either the pulse colour or the rest colour of the tree toward the colour given in
	/// hex.
	/// </summary>
	public void EditTreeColor(bool pulseColor, string colHex, float durationInBeats, string easeString)
	{
		var tree = proceduralTree.GetComponent<RDProceduralTree>();
		Enum.TryParse<Ease>(easeString, out var ease);
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats);
		Color col = RXUtils.HexToColor(colHex);
		if (pulseColor)
		{
			DOTween.To(() => tree.pulseColor, (x =>
				{
					tree.pulseColor = x;
				}), col, dur)
				.SetEase(ease);
		}
		else
		{
			DOTween.To(() => tree.restColor, (x =>
				{
					tree.restColor = x;
				}), col, dur)
				.SetEase(ease);
		}
	}
	
	public void FadeCafeFG(float opPerc, float durBeats)
	{
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durBeats, false);
		foreach (tk2dSprite s in coffeeShop.GetComponent<RDCoffeeShop>().fgSprites)
		{
			// opPerc is a percentage, so 50 fades each foreground sprite to alpha 0.5; every
			// sprite gets its own tween of the same length.
			s.DOFade(opPerc / 100f, dur);
		}
	}
	
	public void ColeLight(int index)
	{
		RDHoodieBoyWard ward = coleWard?.GetComponent<RDHoodieBoyWard>();
		// Unity's bool conversion on the component makes this return both when the ward object is
		// absent and when it lacks the component.
		if (!ward) return;
		// Any negative index turns every light off; a non-negative index turns on just that light.
		if (index < 0)
			ward.ToggleAllLights(false, false);
		else
			ward.TurnOnLight(index);
	}

	public void CafeLight(int index)
	{
		RDCoffeeShop shop = coffeeShop?.GetComponent<RDCoffeeShop>();
		if (!shop) return;
		// A negative index enables the shop's whole lights component instead of selecting one
		// light.
		if (index < 0)
			shop.lights.enabled = true;
		else
			shop.SetLights(index);
	}
	
	public void CafeDoor(bool open)
	{
		coffeeShop?.GetComponent<RDCoffeeShop>()?.OpenDoor(open);
	}

	public void PaigeDoor(bool open)
	{
		hospitalWard?.GetComponent<RDMainWard>()?.SetOfficeDoorOpened(open);
	}

	public void AbandonedDoor(bool open)
	{
		abandonedWard?.GetComponent<RDAbandonedWard>()?.SetDoorOpened(open);
	}

	public void AbandonedElevator(bool open)
	{
		abandonedWard?.GetComponent<RDAbandonedWard>()?.SetElevatorOpened(open);
	}
	
	public void SetWardScroll(float speed, float durationInBeats, string easeString)
	{
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats, false);
		Enum.TryParse<Ease>(easeString, out var ease);
		// Unlike the light and door methods, the ward methods fetch the component without a null
		// check on hospitalWard.
		RDMainWard ward = hospitalWard.GetComponent<RDMainWard>();
		DOTween.To(() => ward.scrollSpeed, (float x) => ward.scrollSpeed = x, speed, dur)
			.SetEase(ease)
			.Done();
	}

	public void IncrementWardScrollOffset(float xDistance, float durationInBeats, string easeString)
	{
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats, false);
		Enum.TryParse<Ease>(easeString, out var ease);
		RDMainWard ward = hospitalWard.GetComponent<RDMainWard>();
		// The target is fixed at call time from the current offset: at offset 100, xDistance 50
		// gives a target of 150, whatever other tweens later do to the offset.
		float targetX = ward.scrollOffsetX + xDistance;
		DOTween.To(() => ward.scrollOffsetX, (float x) => ward.scrollOffsetX = x, targetX, dur)
			.SetEase(ease);
	}
	
	/// <summary>
	/// Moves the ward scroll in one tween whose ease speeds up over the acceleration part, holds
	/// speed, then slows over the deceleration part.
	/// </summary>
	public void SetWardScrollOffsetSmooth(float targetX, float durationInBeats, float accelerationBeats, float decelerationBeats)
	{
		// The steady middle part gets whatever beats remain: 8 total beats with 2 for acceleration
		// and 2 for deceleration leave 4.
		float mainBeats = durationInBeats - accelerationBeats - decelerationBeats;
		float accelerationDur = conductor.DurationBeatsToTime(conductor.currentBeat, accelerationBeats, false);
		// Each part is converted from the beat where it begins, so the three second values add up
		// to the real length of the whole span.
		float mainDur = conductor.DurationBeatsToTime(conductor.currentBeat + accelerationBeats, mainBeats, false);
		float decelerationDur = conductor.DurationBeatsToTime(conductor.currentBeat + accelerationBeats + mainBeats, decelerationBeats, false);
		float dur = accelerationDur + mainDur + decelerationDur;
		RDMainWard ward = hospitalWard.GetComponent<RDMainWard>();
		DOTween.To(() => ward.scrollOffsetX, (float x) => ward.scrollOffsetX = x, targetX, dur)
			.SetEase(RDLevelEditor.LevelEvent_MoveRow.VelocityBasedEase(accelerationDur, decelerationDur));
	}
	
	public void ParentRowToWard(int rowId, bool parentToWard)
	{
		RowEntity row = game.rows[rowId].ent;
		if (row == null) return;
		RDMainWard ward = hospitalWard.GetComponent<RDMainWard>();
		Transform container = parentToWard ? ward.objectsContainer : rowContainer;
		// With worldPositionStays false the row keeps its local transform, so it follows the
		// ward's objects container once reparented.
		row.transform.SetParent(container, false);
	}

	public void ParentSpriteToWard(int spriteIndex, bool parentToWard)
	{
		// The index selects the entry at that position in the enumeration order of the level's
		// sprites and takes its value.
		CustomSprite sprite = game.currentLevel.sprites.ElementAtOrDefault(spriteIndex).Value;
		RDMainWard ward = hospitalWard.GetComponent<RDMainWard>();
		Transform container = parentToWard ? ward.objectsContainer : spriteContainer;
		sprite.transform.SetParent(container, false);
	}
	
	public void SetWardSeamless(bool seamless)
	{
		hospitalWard.GetComponent<RDMainWard>().ToggleSeamless(seamless);
	}
	
	public void ToggleWardTVs(bool enabled)
	{
		hospitalWard.GetComponent<RDMainWard>().ToggleTVs(enabled);
	}

	[NonSerialized] public Dictionary<RDTheme, float> defaultPositions = new Dictionary<RDTheme, float>();

	private int hospitalRoomOffset = -250;
	public enum shakeIntensityPreset
	{
		Dubstep = 0,
		OneshotLarge,
	}
	
	[NonSerialized] public bool[] perspectiveRoomCornersUsed = new bool[4];
	[NonSerialized] public Vector3[] perspectiveRoomCorners = new Vector3[4];

	Vector3 blPrev = Vector3.negativeInfinity;
	Vector3 brPrev = Vector3.negativeInfinity;
	Vector3 tlPrev = Vector3.negativeInfinity;
	Vector3 trPrev = Vector3.negativeInfinity;

	/// <summary>
	/// Builds a flat grid of perspectiveSegmentCount by perspectiveSegmentCount cells, with two
	/// triangles per cell. For 2 segments the grid has 9 vertices and 24 triangle indices.
	/// </summary>
	static void MakePerspectiveMesh(Mesh mesh)
	{
		// Clearing first drops the old triangles, so a vertex array of a different size can be
		// assigned without clashing with stale indices.
		mesh.Clear();
		int segments = perspectiveSegmentCount;
		int verticesPerSide = segments + 1;
		float uvScale = 1f / segments;

		// Create vertices
		Vector3[] vertices = new Vector3[verticesPerSide * verticesPerSide];
		Vector2[] uvs = new Vector2[verticesPerSide * verticesPerSide];
		int[] triangles = new int[segments * segments * 6];
		int index = 0;
		for (float y = 0; y < verticesPerSide; y++)
		{
			for (float x = 0; x < verticesPerSide; x++)
			{
				// Positions are in whole cell units running from 0 to segments, while the UVs are
				// scaled into the 0 to 1 range.
				vertices[index] = new Vector3(x, y, 0);
				uvs[index++] = new Vector2(x * uvScale, y * uvScale);
			}
		}

		// Create triangles
		index = 0;
		for (int y = 0; y < segments; y++)
		{
			for (int x = 0; x < segments; x++)
			{
				// Each cell is split into two triangles with the same winding. With 3 vertices per
				// side, cell (0,0) gives indices 0,3,1 and 3,4,1.
				triangles[index] = (y * verticesPerSide) + x;
				triangles[index + 1] = ((y + 1) * verticesPerSide) + x;
				triangles[index + 2] = (y * verticesPerSide) + x + 1;
				triangles[index + 3] = ((y + 1) * verticesPerSide) + x;
				triangles[index + 4] = ((y + 1) * verticesPerSide) + x + 1;
				triangles[index + 5] = (y * verticesPerSide) + x + 1;
				index += 6;
			}
		}

		// Assign to the mesh
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	public float customPeekScale = 1f;

	List<List<Background>> themeBackgroundsList = new List<List<Background>>();

	List<Background> tblSamuraiWard = new List<Background>();
	List<Background> tblInsomniacN = new List<Background>();
	List<Background> tblInsomniac = new List<Background>();
	List<Background> tblIntimateSimple = new List<Background>();
	List<Background> tblRooftop = new List<Background>();
	List<Background> tblNeonMuseum = new List<Background>();
	List<Background> tblMatrix = new List<Background>();
	List<Background> tblMatrixAlt = new List<Background>();
	List<Background> tblPoliticiansRally = new List<Background>();
	List<Background> tblBackAlley = new List<Background>();
	List<Background> tblSky = new List<Background>();
	List<Background> tblSkyline = new List<Background>();
	List<Background> tblSkylineBlue = new List<Background>();
	List<Background> tblVaporwave = new List<Background>();
	[NonSerialized] public List<RDTheme> preloadedThemes = new List<RDTheme>();
	[NonSerialized] public List<RDThemeFX> preloadedVFX = new List<RDThemeFX>();

	[NonSerialized] public float wavyRowsFrequency = 2f;
	[NonSerialized] public float wavyRowsAmplitude = 15f;
	[NonSerialized] public float customWavyRowsFrequencyMult = 1f;
	[NonSerialized] public float customWavyRowsAmplitudeMult = 1f;
	
	/// <summary>
	/// Eight entries, with an empty string at index 0 followed by the digits 1 to 7.
	/// </summary>
	[NonSerialized] public string[] CustomTextAboveBeatboxes = new string[]
	{
		"",
		"1",
		"2",
		"3",
		"4",
		"5",
		"6",
		"7",
	};

	public void PopBalloons(float percentage)
	{
		sparklineBalloons.PopBalloons(percentage);
	}

	public void SetBalloonsSpawnDelay(float delay)
	{
		sparklineBalloons.SetSpawnDelay(delay);
	}

	public void SetBalloonsSortingOrder(int layer, int order)
	{
		sparklineBalloons.SetSortingOrder(layer, order);
	}

	/// <summary>
	/// Zeroes random direction on the main shape and on the first sub-emitter's shape, so
	/// sub-particles leave along the given arc. The direction becomes the z rotation in degrees.
	/// </summary>
	public void FlowingDiamonds(float arc, float direction)
	{
		// ParticleSystem modules are handles that write through to the system, so setting fields
		// on these local copies takes effect.
		var shapeModule = diamondParticles.shape;
		shapeModule.randomDirectionAmount = 0;
		var subEmitter = diamondParticles.subEmitters.GetSubEmitterSystem(0);
		var subEmitterShape = subEmitter.shape;
		subEmitterShape.randomDirectionAmount = 0;
		subEmitterShape.arc = arc;
		subEmitterShape.rotation = new Vector3(0, 0, (float) direction);
	}

	public void TestObnora(string test)
	{
		printe("vfxtest"+test);
	}
	
	public void DarkenedRollerdisco(bool night)
	{
		if (rollerDisco == null) return;
		rollerDisco.GetComponent<RDRollerDisco>().SetNightMode(night);
	}
	
	public void TintRecordsRoom(bool tintForeground, string colorHex, float opacity, float beats, string easeStr)
	{
		if (recordsRoom == null) return;
		// Enum.Parse throws on an unknown ease name, whereas the other methods here fall back
		// quietly.
		var ease = Enum.Parse<Ease>(easeStr);
		Color col = RXUtils.HexToColor(colorHex);
		RDRecordsRoom room = recordsRoom.GetComponent<RDRecordsRoom>();
		tk2dSprite sprite = tintForeground ? room.foreground : room.background;
		var mr = sprite.GetComponent<MeshRenderer>();
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, beats, false);
		// Reading .material gives this renderer its own material instance, and the tween drives
		// that instance's _ColorOverlay colour.
		mr.material.DOColor(col, "_ColorOverlay", dur).SetEase(ease);
		// Only the alpha of the sprite's current colour changes; the overlay and the fade share
		// one duration and ease.
		sprite.DOColor(sprite.color.WithAlpha(opacity), dur).SetEase(ease);
	}
	
	public void EnableTypingIan(bool enable)
	{
		var basementComp = basement.GetComponent<RDBasement>();
		basementComp.typingIan.SetActive(enable);
	}
	
	public void SetCustomBackgroundDepth(int order)
	{
		customBackgroundDepth = order;
		if (customBackground != null)
		{
			var comp = customBackground.GetComponent<RDTiledBackground>();
			comp.setSortingLayer.sortingOrder = customBackgroundDepth;
			// The sorting component's Update is called directly so the new order applies during
			// this call.
			comp.setSortingLayer.Update();
		}
	}
	
	public void SetScrollOffset(float xDistance, float durationInBeats, string ease)
	{
		if (rollerDisco == null) return;
		var comp = rollerDisco.GetComponent<RDRollerDisco>();
		float targetX = comp.xOffset + xDistance;
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats);
		// An unparsable ease name falls back to Ease.Linear here.
		var e = RDUtils.ParseEnum<Ease>(ease, Ease.Linear);
		DOTween.To(() => comp.xOffset, (float x) => comp.xOffset = x, targetX, dur).SetEase(e);
	}
	
	public void SetScrollSpeed(float speed, float durationInBeats, string ease)
	{
		if (rollerDisco == null) return;
		var comp = rollerDisco.GetComponent<RDRollerDisco>();
		float dur = conductor.DurationBeatsToTime(conductor.currentBeat, durationInBeats);
		var e = RDUtils.ParseEnum<Ease>(ease, Ease.Linear);
		DOTween.To(() => comp.scrollSpeed, (float x) => comp.scrollSpeed = x, speed, dur).SetEase(e);
	}
}
