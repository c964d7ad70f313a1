/*
 * Manages one numbered room: its camera, its placement on screen, its animations and its
 * peek-window camera tracking. Setup positions the room 3000 units per index along world X and,
 * when render textures are used, points the room camera at a texture drawn on a quad parented to
 * renderQuadPivot. The room's on-screen rectangle is the pivot's scale and position, expressed as
 * a normalized rect by SetNormalizedRectToQuad and NormalizedRect. AnimateQuad and Rotate tween
 * that pivot with coroutines, and FinishAnimation snaps it to the final rect and turns rendering
 * on or off by area. Update, LateUpdate and PeekWindowModeUpdate push per-frame state to the quad
 * material, the hit strips, the vignette and the camera; Setup must run first because they read
 * what it assigns.
 */
using System;
using System.Collections;
using DG.Tweening;
using RDTools;
using UnityEngine;

public partial class RDRoom : RDBase
{
	/// <summary>
	/// World X spacing between rooms; Setup places room n at n * 3000, so room 2 sits at x = 6000.
	/// </summary>
	public const float RoomsXOffset = 3000f;

	private const string RoomPrefix = "Room ";

	public Camera camera;

	public RoomCamera rdCamera;

	public GameObject quadPrefab;

	public GameObject renderTextureQuadPrefab;

	public Transform cameraContainer;

	public Transform rowContainer;

	public Transform spriteContainer;

	public scrQuad overlay;

	public scrQuad backgroundOverlay;

	public Transform backgroundContainerWorldspace;

	public Transform backgroundContainerCamera;

	public OneshotSpotlights oneshotSpotlights;

	[NonSerialized]
	public scrStutter stutter;

	[NonSerialized]
	public scrPasteToRenderTex renderTexPaster;

	/// <summary>
	/// Room number assigned in Setup; firstRow compares it with each row's room.
	/// </summary>
	[NonSerialized]
	public int index;

	/// <summary>
	/// Quad that shows renderTexture; it stays null when Setup runs without render textures, which
	/// Update, UpdateVertices and InitializePerspectiveMesh check.
	/// </summary>
	[NonSerialized]
	public GameObject renderQuad;

	[NonSerialized]
	public Transform renderQuadPivot;

	[NonSerialized]
	public Renderer quadRenderer;

	[NonSerialized]
	public Material quadMaterial;

	[NonSerialized]
	public Mesh quadMesh;

	/// <summary>
	/// When true, FinishScrubbing reapplies the moveRoom values through SetMoveRoomEnd; AnimateQuad
	/// clears it.
	/// </summary>
	[NonSerialized]
	public bool customTransform;

	[NonSerialized]
	public bool roomMovedByLevelEvent;

	/// <summary>
	/// Passed as leaveCameraOn by EnableRenderingDependingOnRoomSize, so the camera keeps rendering
	/// while the quad is hidden.
	/// </summary>
	[NonSerialized]
	public bool followedByWindow;

	/// <summary>
	/// Created in Setup and released and destroyed in OnDestroy.
	/// </summary>
	public RenderTexture renderTexture;

	[NonSerialized]
	public Texture2D[] maskTextures;

	private double initialTime;

	[NonSerialized]
	public RenderTexture roomMask;

	[NonSerialized]
	public RDEnvironment currentEnvironment;

	[NonSerialized]
	public ContentMode contentMode;

	/// <summary>
	/// Applied by QuadAnimation only when the target rect is shorter than 0.4 of the screen.
	/// </summary>
	[NonSerialized]
	public float yOffset;

	[NonSerialized]
	public bool rowSeparationTiedToRoomHeight;

	/// <summary>
	/// Interpolated each animation frame from yOffsetPrevious toward yOffsetTarget.
	/// </summary>
	private float yOffsetVisible;

	private float yOffsetTarget;

	private float yOffsetPrevious;

	/// <summary>
	/// Setup starts all three strip heights at half the RD height.
	/// </summary>
	[NonSerialized]
	public int yPlayerStripBottom;

	[NonSerialized]
	public int yPlayerStripMiddle;

	[NonSerialized]
	public int yPlayerStripTop;

	[NonSerialized]
	public int xPlayerStrip;

	[NonSerialized]
	public bool donutFlash;

	[NonSerialized]
	public Tween positionTweenX;

	[NonSerialized]
	public Tween positionTweenY;

	[NonSerialized]
	public Tween scaleTweenX;

	[NonSerialized]
	public Tween scaleTweenY;

	[NonSerialized]
	public Tween pivotTweenX;

	[NonSerialized]
	public Tween pivotTweenY;

	[NonSerialized]
	public Tween opacityTween;

	[NonSerialized]
	public Tween scrollTween;

	/// <summary>
	/// Snapshot of currentVertexPositions taken during Setup.
	/// </summary>
	public Vector3[] previousVertexPositions;

	/// <summary>
	/// Current Z rotation of the pivot in degrees; Rotate, RotateCoroutine, SetMoveRoomEnd and
	/// FinishScrubbing keep it in step with the transform, and each new rotation eases from it.
	/// </summary>
	[NonSerialized]
	public float angle;

	private Coroutine rotateCoroutine;

	[NonSerialized]
	public LyricsGame lyrics;

	/// <summary>
	/// Floored lyrics target Y computed by QuadAnimation; FinishAnimation snaps the lyrics to it.
	/// </summary>
	private float mLyricsPositionYTo;

	/// <summary>
	/// Running rect animation, or null; KillAnimation only acts when it is set.
	/// </summary>
	private Coroutine mQuadAnimation;

	/// <summary>
	/// Size of the shockwave pool Setup builds in the Tutorial world.
	/// </summary>
	private const int ShockwaveCount = 10;

	[NonSerialized]
	public tk2dSprite vignette;

	/// <summary>
	/// Together with the fields below, holds the arguments of the last AnimateQuad call, which
	/// QuadAnimation and FinishAnimation read.
	/// </summary>
	private Rect mInitialRect;

	private Rect mFinalRect;

	private Ease ease;

	private bool mInactivatesAfterAnimation;

	private float mAnimationDuration;

	/// <summary>
	/// Width and height of renderTexture when Setup created it.
	/// </summary>
	private Vector2Int renderTextureBaseSize;

	private scrQuad playerStripP1;

	private scrQuad playerStripP2;

	[NonSerialized]
	public GameObject coffeeShop;

	[NonSerialized]
	public GameObject samuraiWard;

	[NonSerialized]
	public GameObject garden;

	[NonSerialized]
	public GameObject rooftop;

	[NonSerialized]
	public GameObject train;

	[NonSerialized]
	public GameObject hospitalWard;

	[NonSerialized]
	public GameObject coleWard;

	[NonSerialized]
	public GameObject tutorialBg;

	[NonSerialized]
	public GameObject boyWard;

	[NonSerialized]
	public GameObject girlWard;

	[NonSerialized]
	public GameObject basement;

	[NonSerialized]
	public GameObject rollerDisco;

	[NonSerialized]
	public GameObject athleteWard;

	[NonSerialized]
	public GameObject proceduralTree;

	[NonSerialized]
	public GameObject recordsRoom;

	[NonSerialized]
	public GameObject airport;

	[NonSerialized]
	public GameObject abandonedWard;

	[NonSerialized]
	public RDTheme currentTheme;

	private GameObject activeBackground;

	private RDTrain trainComp;

	private RDGarden gardenComp;

	private bool usingBrightness;

	private bool usingContrast;

	private bool usingSaturation;

	private float scrolledPosition;

	private int customBackgroundDepth;

	[NonSerialized]
	public int windowPeekIndex;

	/// <summary>
	/// Each Used flag decides whether SetMoveRoomEnd applies the matching value below;
	/// ResetMoveRoomProperties clears all six.
	/// </summary>
	[NonSerialized]
	public bool moveRoomPositionXUsed;

	[NonSerialized]
	public bool moveRoomPositionYUsed;

	[NonSerialized]
	public bool moveRoomScaleXUsed;

	[NonSerialized]
	public bool moveRoomScaleYUsed;

	[NonSerialized]
	public bool moveRoomAngleUsed;

	[NonSerialized]
	public bool moveRoomPivotUsed;

	[NonSerialized]
	public Vector2 moveRoomPosition;

	[NonSerialized]
	public Vector2 moveRoomScale;

	[NonSerialized]
	public float moveRoomAngle;

	[NonSerialized]
	public Vector3 moveRoomPivot;

	/// <summary>
	/// Target angle that RotateCoroutine reads every frame, so changing it mid-rotation changes
	/// where the rotation ends.
	/// </summary>
	[NonSerialized]
	public float finalAngle;

	public bool _peekWindowMode;

	/// <summary>
	/// True once a baseline window center and camera position have been captured for peek mode.
	/// </summary>
	private bool peekWindow_setup;

	/// <summary>
	/// Set by ManualCalibratePeek so that turning peek mode on keeps the manual baseline instead of
	/// recapturing it.
	/// </summary>
	private bool manually_setup;

	private Vector2Int peekWindow_initialWindowCenter;

	private Vector2 peekWindow_initialCameraPosition;

	private Tween topHorizontalStripTween;

	private Tween middleHorizontalStripTween;

	private Tween bottomHorizontalStripTween;

	private Background ptIntimateSimpleRain;

	private Background ptMatrix1;

	private Background ptMatrix2;

	private Background ptMatrix3;

	private Background ptMatrixAlt1;

	private Background ptMatrixAlt2;

	private Background ptMatrixAlt3;

	private scrVolumeTracker volTrackerMatrix;

	private Background ptInsomniacNightSky;

	private Background ptInsomniacNPagoda;

	private Background ptInsomniacNPagodaLights;

	private Background ptInsomniacNStars;

	private Background ptInsomniacNPetals;

	private Background ptInsomniacNCat;

	private Background ptInsomniacNBat;

	private Background ptInsomniacSky;

	private Background ptInsomniacTrees;

	private Background ptInsomniacPagoda;

	private Background ptInsomniacSakuraTree;

	private Background ptRooftopBackClouds;

	private Background ptRooftopFrontClouds;

	private Background ptRooftopMidClouds;

	private Background ptRooftopRooftop;

	private Background ptRooftopSignLights;

	private Background ptRooftopSky;

	private Background ptRooftopSkyscrapers;

	private Background ptPoliticiansRally;

	private Background ptNeonMuseumBg;

	private Background ptBackAlleyBackground;

	private Background ptBackAlleyWindows;

	private Background ptBackAlleyCloud1;

	private Background ptBackAlleyCloud2;

	private Background ptBackAlleyCloud3;

	private Background ptBackAlleyCloud4;

	private Background ptBackAlleyForeground;

	private Background ptBackAlleyClubSign;

	private Background ptBackAlleyClubSignOn;

	private Background ptBackAlleyCafeSign;

	private Background ptBackAlleyCafeSignOn;

	private Background ptBackAlleyLamppostGlow;

	private Background ptSkylineSky;

	private Background ptSkylineFront;

	private Background ptSkylineBack;

	private Background ptSkylineSkyBlue;

	private Background ptSkylineFrontBlue;

	private Background ptSkylineBackBlue;

	private Background ptVaporwave;

	private Background ptTutorialNotes;

	private scrExecuteOnHit fxShakeOnHit;

	private scrExecuteOnHit fxBassDrop;

	private scrExecuteOnEveryHB fxShakeOnHB;

	private scrExecuteOnEveryHB fxSilhouetteChangeOnHB;

	private scrVolumeTracker fxVignetteFlicker;

	private Background fxNoise;

	private Background fxGlitch;

	private ParticleSystem confetti;

	private ParticleSystem confettiBurstL;

	private ParticleSystem confettiBurstR;

	private ParticleSystem petals1;

	private ParticleSystem petals2;

	private ParticleSystem petals3;

	private ParticleSystem petalsSnow1;

	private ParticleSystem petalsSnow2;

	private ParticleSystem petalsSnow3;

	private ParticleSystem leaves1;

	private ParticleSystem leaves2;

	private ParticleSystem leaves3;

	private ParticleSystem snowParticles;

	private ParticleSystem diamondParticles;

	private ShatteredGlass glass;

	public SparklineBalloons sparklineBalloons;

	[NonSerialized]
	public float bloomThreshold;

	[NonSerialized]
	public float bloomIntensity;

	[NonSerialized]
	public Color bloomTint;

	public GameObject kaleidoscopePrefab;

	[NonSerialized]
	public RDKaleidoscope kaleidoscope;

	private bool mKaleidoscopeMode;

	public GameObject kaleidoscopeCrossPrefab;

	[NonSerialized]
	public RDKaleidoscope mKaleidoscopeCross;

	[NonSerialized]
	public bool mKaleidoscopeModeCross;

	public GameObject kaleidoscopeEmbersPrefab;

	[NonSerialized]
	public RDKaleidoscope embers;

	[NonSerialized]
	public bool mKaleidoscopeModeEmbers;

	public GameObject voxelObjPrefab;

	[NonSerialized]
	public RDRotatingVoxel voxelObj;

	public GameObject spacePrefab;

	[NonSerialized]
	public RDSpaceBackground spaceBackground;

	[NonSerialized]
	public bool mSpaceMode;

	private bool mWavyRows;

	private float wavyRowsTimeElapsed;

	private bool mShowTextAboveBeatboxes;

	private int lastNumberPulsed;

	public Tween textCountTween;

	private TextMesh mCountText;

	[NonSerialized]
	public RDLightStrip lightStrip;

	private bool mBeatboxWithLightStrip;

	public Tween syncTextTween;

	private scrExecuteOnHit syncTextEOH;

	private bool mSyncTextEnabled;

	private bool _inverseShockwave;

	private GameObject inverseShockwavePrefab;

	private GameObject inverseShockwaveGO;

	private GameObject customBackground;

	private GameObject customForeground;

	/// <summary>
	/// Matches the _SegmentCount value InitializePerspectiveMesh gives the quad material.
	/// </summary>
	private const int perspectiveSegmentCount = 16;

	/// <summary>
	/// Looks the component up on the camera at each access.
	/// </summary>
	private VideoBloom camBloom => camera.GetComponent<VideoBloom>();

	/// <summary>
	/// First row in game.rows order that belongs to this room and whose entity is active; null when
	/// there is none.
	/// </summary>
	public RowEntity firstRow
	{
		get
		{
			foreach (Row row in game.rows)
			{
				RowEntity ent = row.ent;
				if (row.room == index && ent != null && ent.gameObject.activeSelf)
				{
					return ent;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Releases the texture's GPU memory, then destroys the asset itself.
	/// </summary>
	private void OnDestroy()
	{
		if (renderTexture != null)
		{
			renderTexture.Release();
			UnityEngine.Object.Destroy(renderTexture);
		}
	}

	public void Setup(int index, bool useRenderTextures)
	{
		this.index = index;
		int number = index;
		// Appends the room number to the names of the room object and of its children three levels
		// deep; deeper descendants keep their names.
		base.gameObject.name = "Room " + number;
		foreach (Transform child in base.transform)
		{
			child.name = child.name + " " + number;
			foreach (Transform grandchild in child.transform)
			{
				grandchild.name = grandchild.name + " " + number;
				foreach (Transform greatGrandchild in grandchild.transform)
				{
					greatGrandchild.name = greatGrandchild.name + " " + number;
				}
			}
		}
		base.transform.localPosition = new Vector3(RoomsXOffset * (float)number, 0f, 0f);
		// Places the room camera at the HUD camera's center, at Z = -200.
		camera.transform.localPosition = RDUtils.CameraCenterWithZ(RDBase.Vfx.hudCamera, -200f);
		camera.backgroundColor = Color.black;
		rdCamera.room = this;
		game.rooms[index] = this;
		if (useRenderTextures)
		{
			renderTexture = RDBase.Vfx.CreateRenderTexture(game.roomScale, "Debug", 16);
			renderTexture.name = $"Room {number} -> HUDCamera";
			renderTextureBaseSize = new Vector2Int(renderTexture.width, renderTexture.height);
			camera.targetTexture = renderTexture;
			Vector2 resolution = RDUtils.RDFullNativeResolution(RDBase.Vfx.hudCamera);
			// The quad is a child of this pivot, so moving, scaling or rotating the pivot moves
			// the room on screen; the pivot sits in Vfx.topObjects at Z = 20.
			renderQuadPivot = new GameObject("Pivot " + number).transform;
			renderQuadPivot.parent = RDBase.Vfx.topObjects;
			renderQuadPivot.localPosition = new Vector3(0f, 0f, 20f);
			GameObject quad = UnityEngine.Object.Instantiate(renderTextureQuadPrefab);
			quad.transform.parent = renderQuadPivot;
			quad.transform.localPosition = Vector3.zero;
			// Scaled to the full native resolution, so a pivot scale of 1 fills the screen.
			quad.transform.localScale = new Vector3(resolution.x, resolution.y, 1f);
			quad.name = "RenderTextureQuad " + number;
			quad.layer = GC.GameHUDLayer;
			quadRenderer = quad.GetComponent<Renderer>();
			quadMaterial = quadRenderer.material;
			quadMaterial.mainTexture = renderTexture;
			// Room 0 gets sorting order 4 and room 3 gets 1, so lower-numbered rooms draw above
			// higher-numbered ones.
			quadRenderer.sortingOrder = 4 - number;
			game.renderTextureQuads.Add(quad);
			quadMesh = quad.GetComponent<MeshFilter>().mesh;
			renderQuad = quad;
			// Only room 0 renders at first.
			SetRenderingEnabled(number == 0, false);
			moveRoomPositionXUsed = true;
			moveRoomPosition.x = 0f;
			moveRoomScaleXUsed = true;
			moveRoomScale.x = 1f;
			// Rooms other than 0 start collapsed: Rect(0, 0, 1, 0) gives pivot scale (1, 0) at y =
			// -0.5 * RDHeight, so only their X move flags are set and SetMoveRoomEnd leaves their
			// Y alone.
			if (number != 0)
			{
				SetNormalizedRectToQuad(new Rect(0f, 0f, 1f, 0f));
			}
			else
			{
				moveRoomPositionYUsed = true;
				moveRoomPosition.y = 0f;
				moveRoomScaleYUsed = true;
				moveRoomScale.y = 1f;
			}
		}
		previousVertexPositions = currentVertexPositions;
		InitializePerspectiveMesh();
		playerStripP1 = RDUtils.Instantiate(quadPrefab, base.transform, "PlayerStrip P1").GetComponent<scrQuad>();
		playerStripP2 = RDUtils.Instantiate(quadPrefab, base.transform, "PlayerStrip P2").GetComponent<scrQuad>();
		playerStripP1.SetSquareCenter(0, 0, 0, 0, -999);
		playerStripP2.SetSquareCenter(0, 0, 0, 0, -999);
		int halfHeight = RDBase.Vfx.RDHeightInt / 2;
		yPlayerStripBottom = (yPlayerStripMiddle = (yPlayerStripTop = halfHeight));
		playerStripP1.SetColor(gc.player1StripColor);
		playerStripP2.SetColor(gc.player2StripColor);
		playerStripP1.SetColor(Color.clear);
		playerStripP2.SetColor(Color.clear);
		playerStripP1.SetSortingOrder(-10);
		playerStripP2.SetSortingOrder(-10);
		// The overlays are twice the RD size plus 2 and centered on the origin; if RDWidth were
		// 352, width would be 706, running from -353 to 353.
		int overlayWidth = 2 * (int)RDBase.Vfx.RDWidth + 2;
		int overlayHeight = 2 * (int)RDBase.Vfx.RDHeight + 2;
		int overlayLeft = (int)((float)(-overlayWidth) * 0.5f);
		int overlayBottom = (int)((float)(-overlayHeight) * 0.5f);
		overlay.SetSquare(overlayLeft, overlayBottom, Mathf.CeilToInt(overlayWidth + overlayLeft), Mathf.CeilToInt(overlayHeight + overlayBottom), 201);
		overlay.SetSortingLayerName(RDSortingLayer.Foreground.ToString());
		// 3000 is Unity's transparent render queue.
		overlay.GetComponent<Renderer>().material.renderQueue = 3000;
		overlay.sprite.color = Color.clear;
		backgroundOverlay.SetSquare(overlayLeft, overlayBottom, overlayWidth + overlayLeft, overlayHeight + overlayBottom, 50);
		backgroundOverlay.SetSortingLayerName(RDSortingLayer.Background.ToString());
		backgroundOverlay.sprite.color = Color.clear;
		vignette = RDBase.Vfx.InitializeVignette(camera);
		stutter = camera.GetComponent<scrStutter>();
		renderTexPaster = camera.GetComponent<scrPasteToRenderTex>();
		// The shockwave pool below is built only in the Tutorial world.
		if (currentWorld != World.Tutorial)
		{
			return;
		}
		// All rooms share one container, found or created by name.
		GameObject shockwaveContainer = RDBase.CreateIfNotFound("Shockwaves", null);
		for (int i = 0; i < 10; i++)
		{
			GameObject shockwave = UnityEngine.Object.Instantiate(RDBase.Vfx.shockwavePrefab);
			shockwave.gameObject.SetActive(false);
			shockwave.transform.parent = shockwaveContainer.transform;
			mShockwaves.Add(shockwave);
		}
	}

	/// <summary>
	/// Applies, without tweening, each moveRoom value whose Used flag is set, then pushes the
	/// corner vertices to the material.
	/// </summary>
	public void SetMoveRoomEnd()
	{
		if (moveRoomPositionXUsed)
		{
			RDUtils.LocalMoveX(renderQuadPivot, moveRoomPosition.x);
		}
		if (moveRoomPositionYUsed)
		{
			RDUtils.LocalMoveY(renderQuadPivot, moveRoomPosition.y);
		}
		if (moveRoomScaleXUsed)
		{
			RDUtils.ScaleX(renderQuadPivot, moveRoomScale.x);
		}
		if (moveRoomScaleYUsed)
		{
			RDUtils.ScaleY(renderQuadPivot, moveRoomScale.y);
		}
		if (moveRoomAngleUsed)
		{
			// Stops any running rotation so it can't overwrite the angle set here on its next
			// frame.
			if (rotateCoroutine != null)
			{
				StopCoroutine(rotateCoroutine);
			}
			angle = moveRoomAngle;
			renderQuadPivot.transform.localEulerAngles = Vector3.forward * moveRoomAngle;
		}
		if (moveRoomPivotUsed)
		{
			// Moves the quad within the pivot, which changes the point the pivot scales and
			// rotates around.
			renderQuad.transform.localPosition = moveRoomPivot;
		}
		UpdateVertices();
	}

	public void ResetMoveRoomProperties()
	{
		moveRoomPositionXUsed = false;
		moveRoomPositionYUsed = false;
		moveRoomScaleXUsed = false;
		moveRoomScaleYUsed = false;
		moveRoomAngleUsed = false;
		moveRoomPivotUsed = false;
	}

	/// <summary>
	/// Resets the room to a rest state after scrubbing. It stops the rect animation without
	/// snapping, clears rotation and the pivot offset, applies the final rect and visibility, and
	/// reapplies custom moves last so they win.
	/// </summary>
	public void FinishScrubbing()
	{
		KillAnimation(finish: false);
		if (rotateCoroutine != null)
		{
			StopCoroutine(rotateCoroutine);
		}
		angle = 0f;
		renderQuadPivot.transform.localEulerAngles = Vector3.zero;
		renderQuad.transform.localPosition = Vector3.zero;
		FinishAnimation();
		if (customTransform)
		{
			SetMoveRoomEnd();
		}
	}

	/// <summary>
	/// Converts a normalized screen rect (0 to 1, origin bottom-left) into a pivot scale equal to
	/// its size and a pivot position equal to its center's offset from the screen center in RD
	/// units, keeping the pivot's Z. Example: Rect(0.5, 0, 0.5, 1) gives x = (0.25 - 0.5 + 0.5) *
	/// RDWidth = 0.25 * RDWidth, y = 0 and scale (0.5, 1), which is the right half.
	/// </summary>
	public void SetNormalizedRectToQuad(Rect rect)
	{
		float width = rect.width;
		float height = rect.height;
		float x = (rect.width * 0.5f - 0.5f + rect.x) * RDBase.Vfx.RDWidth;
		float y = (rect.height * 0.5f - 0.5f + rect.y) * RDBase.Vfx.RDHeight;
		renderQuadPivot.transform.localScale = new Vector3(width, height + 0f, 1f);
		renderQuadPivot.transform.localPosition = new Vector3(x, y, renderQuadPivot.transform.localPosition.z);
	}

	/// <summary>
	/// Inverse of SetNormalizedRectToQuad: for pivot x = 0.25 * RDWidth and scale 0.5, left = 0.25
	/// - 0.25 + 0.5 = 0.5.
	/// </summary>
	public Rect NormalizedRect()
	{
		float x = renderQuadPivot.localScale.x;
		float y = renderQuadPivot.localScale.y;
		float left = renderQuadPivot.localPosition.x / RDBase.Vfx.RDWidth - x * 0.5f + 0.5f;
		float bottom = renderQuadPivot.localPosition.y / RDBase.Vfx.RDHeight - y * 0.5f + 0.5f;
		return new Rect(left, bottom, x, y);
	}

	/// <summary>
	/// Starts a rect animation, or applies it at once when the duration is 0. It clears the move
	/// flags and customTransform so a later FinishScrubbing won't reapply old custom moves.
	/// </summary>
	public void AnimateQuad(Rect from, Rect to, float duration, bool shouldDisappear, Ease ease = Ease.Unset)
	{
		this.ease = ease;
		mInitialRect = from;
		mFinalRect = to;
		mInactivatesAfterAnimation = shouldDisappear;
		mAnimationDuration = duration;
		ResetMoveRoomProperties();
		customTransform = false;
		// The fields are already overwritten here, so a running animation that is killed finishes
		// at the new mFinalRect.
		KillAnimation();
		// Coroutines can't start on an inactive GameObject.
		base.gameObject.SetActive(true);
		if (mAnimationDuration == 0f)
		{
			FinishAnimation();
		}
		else
		{
			mQuadAnimation = StartCoroutine(QuadAnimation());
		}
	}

	/// <summary>
	/// Hides the room when the pivot's absolute area is below 1e-6; a scale of (1, 0) gives area 0.
	/// Returns true when the room is hidden.
	/// </summary>
	public bool EnableRenderingDependingOnRoomSize()
	{
		float scaleX = Mathf.Abs(renderQuadPivot.localScale.x);
		float scaleY = Mathf.Abs(renderQuadPivot.localScale.y);
		bool tooSmall = scaleX * scaleY < 1E-06f;
		SetRenderingEnabled(!tooSmall, followedByWindow);
		return tooSmall;
	}

	private void SetRenderingEnabled(bool enabled, bool leaveCameraOn = false)
	{
		// The camera stays on when either flag is set; the quad renderer follows only enabled.
		camera.enabled = enabled || leaveCameraOn;
		quadRenderer.enabled = enabled;
	}

	/// <summary>
	/// Time-based rect animation driven by Time.deltaTime. It eases with SmoothStep unless an Ease
	/// was given. The loop exits before progress reaches 1, so FinishAnimation supplies the exact
	/// final rect and lyrics position.
	/// </summary>
	private IEnumerator QuadAnimation()
	{
		Rect from = mInitialRect;
		Rect to = mFinalRect;
		RectTransform lyricsTransform = null;
		float lyricsPositionYFrom = 0f;
		float lyricsPositionYTo = 0f;
		yOffsetPrevious = yOffsetTarget;
		// Target offset applies only to short rooms; for a height of 0.3 and a yOffset of 0.1 it
		// is 0.1.
		yOffsetTarget = ((yOffset != 0f && to.height < 0.4f) ? yOffset : 0f);
		if (lyrics != null)
		{
			lyricsTransform = lyrics.GetComponent<RectTransform>();
			lyricsPositionYFrom = lyricsTransform.anchoredPosition.y;
			// With height 0.3, yOffsetTarget 0.1 and RDHeight 198, the target is -10 + 19.8 = 9.8;
			// frames lerp toward 9.8, and the final snap uses the floored 9.
			lyricsPositionYTo = ((mFinalRect.height < 0.4f) ? (-10) : 0) + RDBase.Vfx.RDHeight * yOffsetTarget;
			mLyricsPositionYTo = Mathf.Floor(lyricsPositionYTo);
		}
		for (float t = 0f; t < mAnimationDuration; t += Time.deltaTime)
		{
			float progress = ((ease == Ease.Unset) ? Mathf.SmoothStep(0f, 1f, t / mAnimationDuration) : DOVirtual.EasedValue(0f, 1f, t / mAnimationDuration, ease));
			float x = Mathf.Lerp(from.x, to.x, progress);
			float y = Mathf.Lerp(from.y, to.y, progress);
			float width = Mathf.Lerp(from.width, to.width, progress);
			float height = Mathf.Lerp(from.height, to.height, progress);
			yOffsetVisible = Mathf.Lerp(yOffsetPrevious, yOffsetTarget, progress);
			SetNormalizedRectToQuad(new Rect(x, y, width, height));
			if (rowSeparationTiedToRoomHeight)
			{
				RepositionRowsAndStrips(true);
			}
			if (lyrics != null)
			{
				lyricsTransform = lyrics.GetComponent<RectTransform>();
				lyricsTransform.anchoredPosition = new Vector2(lyricsTransform.anchoredPosition.x, Mathf.Lerp(lyricsPositionYFrom, lyricsPositionYTo, progress));
			}
			yield return null;
		}
		mQuadAnimation = null;
		FinishAnimation();
	}

	/// <summary>
	/// Replaces any running rotation; a zero duration sets the angle at once. Otherwise the
	/// rotation eases from the current angle, starting now.
	/// </summary>
	public void Rotate(float finalAngle, float duration, Ease ease)
	{
		if (rotateCoroutine != null)
		{
			StopCoroutine(rotateCoroutine);
		}
		this.finalAngle = finalAngle;
		if (duration == 0f)
		{
			angle = finalAngle;
			renderQuadPivot.transform.localEulerAngles = Vector3.forward * finalAngle;
		}
		else
		{
			base.gameObject.SetActive(true);
			rotateCoroutine = StartCoroutine(RotateCoroutine(duration, ease, Time.timeSinceLevelLoad, angle));
		}
	}

	/// <summary>
	/// Timed from level-load time rather than by summing frame deltas. The do-while sets the angle
	/// at least once, and clamping t makes the last frame land exactly on finalAngle. Example:
	/// duration 2 and 1 s elapsed gives t = 0.5.
	/// </summary>
	private IEnumerator RotateCoroutine(float duration, Ease ease, float t0, float initialAngle)
	{
		float t = 0f;
		do
		{
			t = Mathf.Clamp01((Time.timeSinceLevelLoad - t0) / duration);
			float currentAngle = DOVirtual.EasedValue(initialAngle, finalAngle, t, ease);
			angle = currentAngle;
			renderQuadPivot.transform.localEulerAngles = Vector3.forward * currentAngle;
			yield return null;
		}
		while (t < 1f);
	}

	/// <summary>
	/// Snaps the lyrics and the pivot to the stored end state, then decides visibility from the
	/// resulting area.
	/// </summary>
	public void FinishAnimation()
	{
		if (lyrics != null)
		{
			RectTransform lyricsTransform = lyrics.GetComponent<RectTransform>();
			lyricsTransform.anchoredPosition = new Vector2(lyricsTransform.anchoredPosition.x, mLyricsPositionYTo);
		}
		SetNormalizedRectToQuad(mFinalRect);
		EnableRenderingDependingOnRoomSize();
	}

	/// <summary>
	/// Does nothing when no rect animation is running; otherwise stops it and, by default, snaps to
	/// its end state.
	/// </summary>
	public void KillAnimation(bool finish = true)
	{
		if (mQuadAnimation != null)
		{
			StopCoroutine(mQuadAnimation);
			mQuadAnimation = null;
			if (finish)
			{
				FinishAnimation();
			}
		}
	}

	private void Update()
	{
		if (mWavyRows)
		{
			wavyRowsTimeElapsed += Time.deltaTime;
			// Wavy rows move the row container on a sine of elapsed time, scaled by the frequency
			// and amplitude multipliers.
			SetRowContainerY(Mathf.Sin(wavyRowsTimeElapsed * wavyRowsFrequency * customWavyRowsFrequencyMult) * wavyRowsAmplitude * customWavyRowsAmplitudeMult, -1f);
		}
		if (renderQuad != null)
		{
			// Passes the camera background color to the quad shader every frame.
			quadRenderer.material.SetColor("_BackgroundColor", camera.backgroundColor);
			UpdateVertices();
		}
	}

	/// <summary>
	/// Sends the four corner positions (indices 0 to 3: bottom-left, bottom-right, top-left,
	/// top-right) to the quad shader, but only when one of them differs from the cached previous
	/// corners.
	/// </summary>
	public void UpdateVertices()
	{
		if (renderQuad != null)
		{
			Vector3 bottomLeft = currentVertexPositions[0];
			Vector3 bottomRight = currentVertexPositions[1];
			Vector3 topLeft = currentVertexPositions[2];
			Vector3 topRight = currentVertexPositions[3];
			if (bottomLeft != blPrev || bottomRight != brPrev || topLeft != tlPrev || topRight != trPrev)
			{
				blPrev = bottomLeft;
				brPrev = bottomRight;
				tlPrev = topLeft;
				trPrev = topRight;
				quadMaterial.SetVector("_BottomLeft", bottomLeft);
				quadMaterial.SetVector("_BottomRight", bottomRight);
				quadMaterial.SetVector("_TopLeft", topLeft);
				quadMaterial.SetVector("_TopRight", topRight);
			}
		}
	}

	/// <summary>
	/// Builds the segmented perspective mesh and turns perspective on in the shader.
	/// </summary>
	private void InitializePerspectiveMesh()
	{
		if (renderQuad != null)
		{
			MakePerspectiveMesh(quadMesh);
			quadMaterial.SetInt("_UsingPerspective", 1);
			quadMaterial.SetInt("_SegmentCount", 16);
			// Infinite bounds keep Unity from frustum-culling the mesh, whose vertices the shader
			// moves.
			quadMesh.bounds = new Bounds(Vector3.zero, new Vector3(float.MaxValue, float.MaxValue, float.MaxValue));
		}
	}

	/// <summary>
	/// Turning peek mode on without a manual calibration forces a new baseline capture on the next
	/// PeekWindowModeUpdate. Turning it off, or on after a manual calibration, moves the camera
	/// back to the captured baseline if one exists.
	/// </summary>
	public bool peekWindowMode
	{
		get
		{
			return _peekWindowMode;
		}
		set
		{
			if (value && !manually_setup)
			{
				peekWindow_setup = false;
			}
			else if (peekWindow_setup)
			{
				RDUtils.MoveXY(camera.transform, peekWindow_initialCameraPosition);
			}
			_peekWindowMode = value;
		}
	}

	/// <summary>
	/// Each frame after Update, this refreshes the hit strips and quad UVs. The vignette is scaled
	/// by 1 / zoom so it keeps its screen size; zoom 2 gives scale 0.5.
	/// </summary>
	private void LateUpdate()
	{
		if (RDBase.debugSettings.Debug && RDUtils.WentDown(KeyCode.Alpha1))
		{
			peekWindowMode = !peekWindowMode;
		}
		UpdateHitStripPosition();
		UpdateRenderTextureQuadUVs();
		if (vignette.gameObject.activeSelf)
		{
			vignette.transform.localScale = VectorExtensions.WithZ(Vector3.one * (1f / rdCamera.zoom), 1f);
		}
	}

	/// <summary>
	/// Moves the camera by the tracked window's displacement since the baseline, divided by the
	/// dancing window scale and multiplied by customPeekScale. Example: the window moves 100 px
	/// right at scale 2 with customPeekScale 1, so the camera moves 50 right. The first call after
	/// setup is cleared captures the baseline.
	/// </summary>
	public void PeekWindowModeUpdate()
	{
		if (!peekWindowMode)
		{
			return;
		}
		WindowChoreographer windowChoreographer = game.windowChoreographer;
		if (windowChoreographer == null)
		{
			return;
		}
		Vector2Int center = windowChoreographer.dancers[windowPeekIndex].window.GetCenter();
		if (!peekWindow_setup)
		{
			peekWindow_setup = true;
			peekWindow_initialWindowCenter = center;
			peekWindow_initialCameraPosition = camera.transform.position;
		}
		float scale = windowChoreographer.GetWindowScaleForDancing();
		// Real OS windows also multiply the scale by the platform scaling factor.
		if (windowChoreographer is RealWindowChoreographer && platformHelper != null)
		{
			scale *= platformHelper.scalingFactor;
		}
		Vector2 windowOffset = (Vector2)(center - peekWindow_initialWindowCenter);
		Vector2 cameraPosition = peekWindow_initialCameraPosition + windowOffset / scale * customPeekScale;
		RDUtils.MoveXY(camera.transform, cameraPosition);
	}

	/// <summary>
	/// Sets the peek baseline to the given window position and the camera's current position;
	/// ignored when there is no window choreographer.
	/// </summary>
	public void ManualCalibratePeek(Vector2Int targetWindowPos)
	{
		if (game.windowChoreographer != null)
		{
			peekWindow_setup = true;
			manually_setup = true;
			peekWindow_initialWindowCenter = targetWindowPos;
			peekWindow_initialCameraPosition = camera.transform.position;
		}
	}
}
