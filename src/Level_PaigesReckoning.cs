/*
 * Runs a boss level built around two grids of eyes, one large and one small. LoadBigAssets loads
 * both grids, places them to the side, and sorts the large grid's eyes into open and closed lists.
 * Public methods called from level events then tween the grids' scroll angle and scroll amount,
 * and open, close, toggle or blink random eyes. A fixed-seed RNG picks the eyes, so the same
 * sequence of calls picks the same eyes on every run. StareAtMark and StareAtPlayer aim both
 * grids' eye target, and Update applies that stare each frame and can slide alternating eyes. The
 * remaining methods handle the boss text, the ending and failure screens, the mistake limit, and
 * moving or restyling the players' arms and buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using RDTools;
using UnityEngine;

public class Level_PaigesReckoning : LevelBase
{
	public Level_PaigesReckoning(RDLevelData data) : base(data)
	{

	}
	
	/// <summary>
	/// Both grids are the same level asset: the large one is set up with Setup(false) and the small
	/// one with Setup(true). Most eye methods write to both so they stay in step.
	/// </summary>
	private RDManyEyes eyesBig;
	private RDManyEyes eyesSmall;
	Transform eyesTarget;
	Transform eyesTargetSmall;
	RDBossStageText bossText;

	public override IEnumerator LoadBigAssets()
	{
		eyesBig = LoadLevelAsset<RDManyEyes>();
		eyesSmall = LoadLevelAsset<RDManyEyes>();
		// The large grid's target comes from eyePrefab and the small grid's from eyeSmallPrefab;
		// Update writes the same stare position to both.
		eyesTarget = eyesBig.eyePrefab.GetComponent<EdegaEye>().targetTransform;
		eyesTargetSmall = eyesSmall.eyeSmallPrefab.GetComponent<EdegaEye>().targetTransform;
		
		eyesBig.Setup(false);
		eyesSmall.Setup(true);
		// Puts the large grid 6000 units and the small grid 9000 units right of the screen centre,
		// both centred vertically.
		eyesBig.transform.LocalMoveXY(6000 + (RDClass.Vfx.RDWidth / 2f), RDClass.Vfx.RDHeight / 2f);
		eyesSmall.transform.LocalMoveXY(9000 + (RDClass.Vfx.RDWidth / 2f), RDClass.Vfx.RDHeight / 2f);

		// Only large-grid eyes are tracked in eyesOpen and eyesClosed; the small grid is opened or
		// closed as a whole by EyesToggleSmall.
		foreach (var eye in eyesBig.eyes)
		{
			if(eye.closed) eyesClosed.Add(eye);
			else eyesOpen.Add(eye);
		}

		bossText = LoadLevelAsset<RDBossStageText>();
		noBossFail = true;
		game.hpController.noP2BossBar = true;
		game.hpController.player1HP.useMistakes = true; //enable heart "spirit gauge"
		levelType = LevelType.Boss;
		bossActNum = 6;
		cutsceneBarsDesc = new (int start, int hideStart)[] { (33, 60), (2, 13)};
		yield return null;
	}

	/// <summary>
	/// Fails the level through row 0's entity once mistakes exceed missesToCrackHeart. With a limit
	/// of 3, the fourth mistake fails. The limit is set at bar 1 by preactions and raised to 999 at
	/// bar 128 by actions.
	/// </summary>
	public override void OnMistake(RowEntity ent = null)
	{
		if (numMistakes > missesToCrackHeart)
		{
			game.FailLevel(game.rows[0].ent);
		}
	}

	List<EdegaEye> eyesClosed = new List<EdegaEye>();
	List<EdegaEye> eyesOpen = new List<EdegaEye>();
	/// <summary>
	/// Seed 0 makes the random eye picks repeat from run to run when the calls come in the same
	/// order.
	/// </summary>
	System.Random RNG = new System.Random(0);
	Tween angleTween;

	/// <summary>
	/// Tweens the large grid's scrollAngle and copies each value to the small grid. Any running
	/// angle tween is killed first so two never fight. easeStr must be an exact Ease name, or
	/// Enum.Parse throws.
	/// </summary>
	public void EyeAngle(float angle, float duration, string easeStr)
	{
		angleTween?.Kill();
		angleTween = DOTween.To(
			() => eyesBig.scrollAngle,
			x => { eyesBig.scrollAngle = eyesSmall.scrollAngle = x; },
			angle,
			duration
		).SetEase(Enum.Parse<Ease>(easeStr));
	}

	Tween scrollTween;
	/// <summary>
	/// Same pattern as EyeAngle, but the small grid gets half of each value: 200 on the large grid
	/// is 100 on the small one.
	/// </summary>
	public void EyeScroll(float amount, float duration, string easeStr)
	{
		scrollTween?.Kill();
		scrollTween = DOTween.To(
			() => eyesBig.scrollAmount,
			x => { eyesBig.scrollAmount = x; eyesSmall.scrollAmount = x / 2f; },
			amount,
			duration
		).SetEase(Enum.Parse<Ease>(easeStr));
	}

	/// <summary>
	/// Moves random eyes between the lists until the closed count reaches percent of all large eyes
	/// and the open count covers the rest; only eyes that change state blink. With 100 eyes,
	/// percent 0.3 and 10 already closed, closeCount is 30, so 20 open eyes close and the second
	/// loop does nothing.
	/// </summary>
	public void EyesClose(float percent)
	{
		var closeCount = percent * eyesBig.eyes.Length;
		var openCount = eyesBig.eyes.Length - closeCount;

		while (eyesClosed.Count < closeCount)
		{
			var index = RNG.Next(eyesOpen.Count);
			var e = eyesOpen[index];
			eyesOpen.RemoveAt(index);
			eyesClosed.Add(e);
			e.DoBlink(true);
		}
		while (eyesOpen.Count < openCount)
		{
			var index = RNG.Next(eyesClosed.Count);
			var e = eyesClosed[index];
			eyesClosed.RemoveAt(index);
			eyesOpen.Add(e);
			e.DoBlink(false);
		}
	}

	/// <summary>
	/// Sets the timeScale of each tween returned by DoBlink to 4, so every small eye opens or
	/// closes four times faster.
	/// </summary>
	public void EyesToggleSmall(bool open)
	{
		foreach (var e in eyesSmall.eyes)
		{
			var t = e.DoBlink(!open);
			t.timeScale = 4;
		}
	}

	/// <summary>
	/// Flips percent × eye count distinct eyes drawn from both lists, so one call can open some
	/// eyes and close others. A fractional count rounds up: 100 eyes at 0.245 flips 25. percent
	/// must not exceed 1, or the pool runs out.
	/// </summary>
	public void EyesToggle(float percent)
	{
		var toggleCount = percent * eyesBig.eyes.Length;
		var pool = new List<EdegaEye>(eyesOpen);
		pool.AddRange(eyesClosed);
		List<EdegaEye> toOpen = new();
		List<EdegaEye> toClose = new();
		for (var i = 0; i < toggleCount; i++)
		{
			var index = RNG.Next(pool.Count);
			var e = pool[index];
			pool.RemoveAt(index);

			// The branch below reads e.closed after ToggleBlink has run.
			e.ToggleBlink();

			if (e.closed)
			{
				eyesOpen.Remove(e);
				toClose.Add(e);
			}
			else
			{
				eyesClosed.Remove(e);
				toOpen.Add(e);
			}
		}
		eyesOpen.AddRange(toOpen);
		eyesClosed.AddRange(toClose);
	}

	/// <summary>
	/// Swaps pairs: each step closes one random open eye and opens one random closed eye, so the
	/// list sizes stay the same. The pair count is percent × eyes / 2, capped by both list sizes.
	/// For example, 100 eyes at 0.5 gives 25 pairs, or 10 pairs if only 10 eyes are closed. Picked
	/// eyes stay out of the lists until the end, so no eye is swapped back in the same call.
	/// </summary>
	public void EyesToggleEqually(float percent)
	{
		var toggleCount = percent * eyesBig.eyes.Length / 2;
		toggleCount = Mathf.Min(eyesOpen.Count, Mathf.Min(eyesClosed.Count), Mathf.Min(toggleCount));
		List<EdegaEye> toOpen = new();
		List<EdegaEye> toClose = new();
		for (var i = 0; i < toggleCount; i++)
		{
			var index = RNG.Next(eyesOpen.Count);
			var e = eyesOpen[index];
			eyesOpen.RemoveAt(index);
			toClose.Add(e);
			e.DoBlink(true);

			index = RNG.Next(eyesClosed.Count);
			e = eyesClosed[index];
			eyesClosed.RemoveAt(index);
			toOpen.Add(e);
			e.DoBlink(false);
		}
		eyesOpen.AddRange(toOpen);
		eyesClosed.AddRange(toClose);
	}

	/// <summary>
	/// Closes percent of the currently open eyes and reopens each one 0.25 s later. Picked eyes
	/// stay out of eyesOpen during the loop so none is picked twice, and they are returned to it
	/// because they end open.
	/// </summary>
	public void EyesBlink(float percent)
	{
		var count = percent * eyesOpen.Count;
		List<EdegaEye> blinked = new();
		for (var i = 0; i < count; i++)
		{
			var index = RNG.Next(eyesOpen.Count);
			var e = eyesOpen[index];
			e.DoBlink(true);
			eyesOpen.RemoveAt(index);
			blinked.Add(e);
			
			var eyeRef = e;
			DOVirtual.DelayedCall(0.25f, () => eyeRef.DoBlink(false));
		}
		eyesOpen.AddRange(blinked);
	}
	
	/// <summary>
	/// stareLerp runs from 0 to 1 over stareTween; Update blends from stareFrom toward the target's
	/// current position plus stareOffset by that amount.
	/// </summary>
	Tween stareTween;
	float stareLerp;
	Vector2 stareFrom;
	Vector3 stareOffset;
	Transform stareTarget;
	
	public void StareAtMark()
	{
		StareAtTransform(game.rows[0].ent.transform);
	}

	public void StareAtPlayer(bool p2)
	{
		var hand = game.handController0;
		// The offset below is 37 right and 16 up for Player 1, and 37 left and 16 up for Player 2.
		var arm = hand.DoesEnumTargetLeftHand(p2 ? Hand.Player2 : Hand.Player1) ? hand.leftArm : hand.rightArm; //whose arm are they looking at?
		StareAtTransform(arm.button.transform, new Vector3(37 * (p2 ? -1 : 1), 16));
	}
	
	/// <summary>
	/// Records where the eye target is now and tweens stareLerp from 0 to 1 over 0.25 s. Update
	/// reads the target's position every frame, so the eyes keep following a moving target after
	/// the tween ends.
	/// </summary>
	void StareAtTransform(Transform target, Vector3 offset = default)
	{
		stareFrom = eyesTarget.localPosition;
		stareTarget = target;
		stareOffset = offset;

		stareTween?.Kill();
		stareTween = DOTween.To(
			() => stareLerp,
			x => { stareLerp = x; },
			1,
			0.25f
		).From(0).SetEase(Ease.InOutSine).Done();
	}
	
	public override void Update()
	{
		// Exits before assets load or before any stare is set, which also skips the vertical
		// shift.
		if (eyesTarget == null) return;
		if (stareTarget == null) return;
		
		// Converts the target into room 0's local space and subtracts half the screen, making the
		// position relative to the screen centre.
		var targetPos = game.rooms[0].transform.InverseTransformPoint(stareTarget.position) - new Vector3(
			RDClass.Vfx.RDWidth / 2f,
			RDClass.Vfx.RDHeight / 2f) + stareOffset;

		var newPos = Vector3.Lerp(stareFrom, targetPos, stareLerp);
		// Both targets get the same x and y; z keeps the large target's current z.
		eyesTarget.localPosition = eyesTargetSmall.localPosition = newPos.WithZ(eyesTarget.localPosition.z);

		if (verticalShiftSpeed == 0) return;
		
		// Each eye moves (30, 36) per second times verticalShiftSpeed, half as far on the small
		// grid, in a direction chosen per eye.
		var shift = new Vector3(30, 36);
		var shiftAmountSmall = shift * (0.5f * Time.deltaTime * verticalShiftSpeed);
		var shiftAmountSmallNeg = -shift * (0.5f * Time.deltaTime * verticalShiftSpeed);
		var shiftAmount = shift * Time.deltaTime * verticalShiftSpeed;
		var shiftAmountNeg = -shift * Time.deltaTime * verticalShiftSpeed;
		for (var i = 0; i < eyesBig.eyes.Length; i++)
		{
			// Indices are treated as a 20-column grid. The test picks even columns in row 0, odd
			// columns in rows 1 and 2, and even columns in row 3, then repeats every four rows.
			// Picked eyes move in the positive direction and the others in the negative one.
			var col = i % 20;
			var row = i / 20;
			
			var shouldShift = (col * 2 + row % 2 + row) % 4 == 0;
			if (shouldShift)
			{
				eyesBig.eyes[i].position += shiftAmount;
				eyesSmall.eyes[i].position += shiftAmountSmall;
			}
			else
			{
				eyesBig.eyes[i].position += shiftAmountNeg;
				eyesSmall.eyes[i].position += shiftAmountSmallNeg;
			}
		}
	}

	/// <summary>
	/// Does nothing while the conductor is scrubbing. Room 1 with xPerc 50 and yPerc 50 gives x =
	/// RoomsXOffset + width/2 and y = height/2.
	/// </summary>
	public void ShowBossText(int room, float xPerc, float yPerc)
	{
		if (conductor.isScrubbing) return;
		bossText.gameObject.SetActive(true);
		var x = RDRoom.RoomsXOffset * room + (RDClass.Vfx.RDWidth * (xPerc / 100f));
		var y = RDClass.Vfx.RDHeight * (yPerc / 100f);
		
		bossText.transform.localPosition = new Vector3(x, y, 20);
		bossText.Play(1, 1, 1);
	}

	/// <summary>
	/// Read by Update each frame; 0 stops the drift and leaves the eyes where they are.
	/// </summary>
	float verticalShiftSpeed;
	public void SetVerticalShiftSpeed(float speed)
	{
		verticalShiftSpeed = speed;
	}

	/// <summary>
	/// Has effect only for levels loaded from LevelSource.InternalPath. It then makes the rank
	/// screen unskippable, sets its description for the chosen ending and stores the choice in
	/// Persistence.
	/// </summary>
	public void SetEnding(bool paigeStays)
	{
		if (scnGame.levelToLoadSource != LevelSource.InternalPath) return;
		skippableRankScreen = false;
		customGameoverDescription = RDString.Get(paigeStays ? "PaigesReckoning.rankscreen.paigeStays" : "PaigesReckoning.rankscreen.paigeLeaves");
		Persistence.SetPaigeEnding(paigeStays);
	}
	
	public void SetLevelFailed()
	{
		customGameoverHeader = RDString.Get("rankscreen.levelFailed");
		customGameoverDescription = RDString.Get("PaigesReckoning.rankscreen.tryAgain");
	}

	/// <summary>
	/// Records rank F, then stops the flash text, periodic beat callbacks and every tween, and
	/// slows the main character's animation. The two delayed calls are created after
	/// DOTween.KillAll, so they still run. After 2 s they show the restart status, spotlight the
	/// character and run the FailLevelSpotlight events; after 3.5 s they show the game-over
	/// dialogue.
	/// </summary>
	public override bool FailLevel(RowEntity ent)
	{
		Persistence.SetLevelRank(game.levelIdentifier, Rank.F, false, true);
		scrChar mainCharacter = this.rowEnt0.character;
		this.failedLevel = true;
		RDClass.Vfx.KillFlashTextUIAnimations();
		scrExecuteOnPeriodicBeat.Clear();
		DOTween.KillAll();
		
		mainCharacter.animator.deltaTimeStyle = tk2dSpriteAnimator.DeltaTimeStyle.ClampTo3FPS;
		DOVirtual.DelayedCall(2, delegate()
		{
			game.statusText.Show("status.bossFailRestart", true);
			RDClass.Vfx.SpotlightFocusFromCenter(mainCharacter.transform.position.x, 0.5f, true, RDUtils.GetMixerGroup("FeedbackSoundsParent"), 1f);
			this.RunEventsWithTag("FailLevelSpotlight", -1f, false, false, TaggedEventType.All);
		}, true);
		DOVirtual.DelayedCall(3.5f, delegate()
		{
			game.statusText.Show("status.bossFailRestart", true);
			GameOverBarInfo item = new GameOverBarInfo(-1, new int[]
			{
				5505024,
				6357106,
				7536750,
				6357100,
				6881396,
				7209071,
				0
			});
			this.PlayGameOverDialogue(new List<GameOverBarInfo>(), item, "GameOver");
		}, true);
		this.RunEventsWithTag("FailLevel", -1f, false, false, TaggedEventType.All);
		return true;
	}

	public void SetRankScreenSkippable()
	{
		skippableRankScreen = true;
	}
	
	public override void Init()
	{
		// Layer 5 is Unity's built-in UI layer.
		game.canvas.gameObject.layer = 5;
	}

	public override void preactions()
	{
		//only way to control this is the first preactions callback
		//when level first starts, reset things to normal
		if (conductor.barNumber == 1)
		{
			// This value becomes the mistake limit that OnMistake checks.
			missesToCrackHeart = rankLowerBounds[1];
		}
	}

	public override void actions()
	{
		//hacky solution to freeze misses
		if (conductor.barNumber == 128)
		{
			missesToCrackHeart = 999;
		}
	}

	/// <summary>
	/// The empty body doesn't call base, so nothing runs on entering low health.
	/// </summary>
	public override void OnEnterLowHealth()
	{
		//stop the heart animation (starts playing when you have a pulpable amount of mistakes)
	}

	/// <summary>
	/// room picks the hand controller through GetHandControllerFromInt.
	/// </summary>
	public RDArm GetArm(int room, bool leftArm)
	{
		var hand = game.GetHandControllerFromInt(room);
		return (leftArm ? hand.leftArm : hand.rightArm);
	}

	/// <summary>
	/// Shows the arm and completes any running tweens on it, then tweens local x. For the right arm
	/// only, the room's slidingIn flag is true while the tween plays.
	/// </summary>
	public void MoveArmX(int room, bool leftArm, float x, float duration, string easeString)
	{
		Ease ease = Enum.Parse<Ease>(easeString);
		scrHandController hc = game.GetHandControllerFromInt(room);
		var arm = GetArm(room, leftArm);
		arm.SetVisible(true);
		arm.transform.DOKill(true);
		arm.transform.DOLocalMoveX(x, duration).SetEase(ease).OnStart(
			delegate()
			{
				if (leftArm) return;
				hc.slidingIn = true;
			})
			.OnComplete(delegate()
			{
				if (leftArm) return;
				hc.slidingIn = false;
			}).Done();
	}

	/// <summary>
	/// For a player arm, assigns Player 1 or Player 2 and resets that player's scene-wide defib
	/// mode. Either way the arm gets the Heart_Neo sprite for Paige or Face otherwise, and Normal
	/// defib mode.
	/// </summary>
	public void ChangeArmCharacter(int room, bool leftArm, bool paige, bool isP1)
	{
		var arm = GetArm(room, leftArm);

		if (!paige)
		{
			arm.player = (isP1 ? RDPlayer.Player1 : RDPlayer.Player2);
			if (isP1) scnGame.p1DefibMode = DefibMode.Normal;
			else scnGame.p2DefibMode = DefibMode.Normal;
		}
		
		arm.SetToCharacter(paige ? Character.Heart_Neo : Character.Face);
		arm.SetDefibMode(DefibMode.Normal);
	}

	/// <summary>
	/// Unlike MoveArmX, DOKill() here stops running tweens without completing them, so the arm
	/// moves on from wherever it is.
	/// </summary>
	public void MoveArmY(int room, bool leftArm, float y, float duration, string easeString)
	{
		Ease ease = Enum.Parse<Ease>(easeString);
		var arm = GetArm(room, leftArm);
		arm.SetVisible(true);
		arm.transform.DOKill();
		arm.transform.DOLocalMoveY(y, duration).SetEase(ease).Done();
	}

	/// <summary>
	/// Stops the arm's tweens, then sets z directly and keeps x and y, so a running MoveArmX or
	/// MoveArmY is cut short.
	/// </summary>
	public void SetArmZ(int room, bool leftArm, float z)
	{
		var arm = GetArm(room, leftArm);
		arm.transform.DOKill();
		arm.transform.localPosition = arm.transform.localPosition.WithZ(z);
	}
	
	/// <summary>
	/// Moves the arm's button rather than the arm, killing only the button's tweens first.
	/// </summary>
	public void MoveButtonX(int room, bool leftArm, int x, float duration, string easeString)
	{
		Ease ease = Enum.Parse<Ease>(easeString);
		var arm = GetArm(room, leftArm);
		arm.SetVisible(true);
		arm.button.transform.DOKill();
		arm.button.transform.DOLocalMoveX(x, duration).SetEase(ease).Done();
	}

	public void MoveButtonY(int room, bool leftArm, int y, float duration, string easeString)
	{
		Ease ease = Enum.Parse<Ease>(easeString);
		var arm = GetArm(room, leftArm);
		arm.SetVisible(true);
		arm.button.transform.DOKill();
		arm.button.transform.DOLocalMoveY(y, duration).SetEase(ease).Done();
	}

	public void ToggleNervous(int room, bool leftArm, bool on)
	{
		var arm = GetArm(room, leftArm);
		arm.ToggleNervous(on);
	}

	public void PlayArmAnim(int room, bool leftArm, string anim)
	{
		var arm = GetArm(room, leftArm);
		arm.hand.PlayAnim(anim, true);
	}
}
