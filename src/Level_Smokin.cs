/*
 * Runs a coffee-shop level. At load it places a background copy and a foreground copy of the
 * coffee-shop asset and records where every cup sits in the 4, 8 and 12 cup stacks. Between
 * StartStack and EndStack, each hit from row 0 or 1 throws the next cup of the chosen stack from a
 * fixed point into its recorded spot, and a miss stops stacking and knocks the stack down.
 * Tiredness and the stacking flag together set the animation names of row 2's character. Beep cues
 * drive the foreground light levels, and a per-frame flag that Update clears keeps it to one throw
 * per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using RDLevelEditor;
using tk2dRuntime.TileMap;
using BitStrap;
using Newtonsoft.Json.Linq;

public class Level_Smokin : LevelBase
{
	#region Variables
	/// <summary>
	/// Setting this reapplies the character expressions at once with the current stacking state, so
	/// a change in the middle of a stack switches to the tired animation names right away.
	/// </summary>
	public int tiredness
	{
		get
		{
			return this._tiredness;
		}
		set
		{
			this._tiredness = value;
			this.SetExpressions(startedStack);
		}
	}
	private int _tiredness;
	/// <summary>
	/// BeepReady sets these two flags and BeepGo clears them; BeepGet and BeepReady read them to
	/// pick a light level.
	/// </summary>
	private bool doingLongCue;
	private bool playedRea;
	/// <summary>
	/// Lets OnHit throw only once per frame; Update clears it.
	/// </summary>
	private bool playedHitActionThisFrame;
	#endregion
	
	public Level_Smokin(RDLevelEditor.RDLevelData data) : base(data) { }

	#region RowEntity Things
	/// <summary>
	/// Rows 2 and 3 are the two oneshot rows, and SetWaveSize and FastBeatTrigger always change
	/// them together.
	/// </summary>
	public RowEntity oneshotRow
	{
		get
		{
			return game.rows[2].ent;
		}
	}

	public RowEntity otherOneshotRow
	{
		get
		{
			return game.rows[3].ent;
		}
	}

	public void SetWaveSize(float width, float height)
	{
		oneshotRow.oneshotRowController.waveHeightMultiplier = height;
		oneshotRow.oneshotRowController.waveWidthMultiplier = width;
		otherOneshotRow.oneshotRowController.waveHeightMultiplier = height;
		otherOneshotRow.oneshotRowController.waveWidthMultiplier = width;
	}

	/// <summary>
	/// StartStack calls this with true and EndStack with false, so the smaller "Spring" beats last
	/// only while a stack is open.
	/// </summary>
	public void FastBeatTrigger(bool isFast)
	{
		if (isFast)
		{
			SetWaveSize(0.75f, 0.75f);
			SetOneshotType(2, "Spring");
			SetOneshotType(3, "Spring");
		}
		else
		{
			SetWaveSize(1f, 1f);
			SetOneshotType(2, "BoomAndRush");
			SetOneshotType(3, "BoomAndRush");
		}
	}
	#endregion
	
	private RDCoffeeShop coffeeShopBg;
	private RDCoffeeShop coffeeShopFg;
	
	// Called when this level is selected in the level select, for you to load big assets.
	public override IEnumerator LoadBigAssets() {
		coffeeShopBg = LoadLevelAsset<RDCoffeeShop>();
		coffeeShopBg.transform.MoveX(coffeeShopBg.transform.position.x + RDRoom.RoomsXOffset);
		coffeeShopBg.OnlyBackground();
		
		coffeeShopFg = LoadLevelAsset<RDCoffeeShop>();
		coffeeShopFg.transform.MoveX(coffeeShopBg.transform.position.x + RDRoom.RoomsXOffset);
		coffeeShopFg.OnlyForeground();
		coffeeShopFg.SetLights(0);

		// The rest positions are captured once, right after loading and before any throw moves a
		// cup, so ThrowCoffee and CollapseStack can send each cup back to its own spot.
		cupPos_4 = GetCupPositions(coffeeShopBg.cups_4);
		cupPos_8 = GetCupPositions(coffeeShopBg.cups_8);
		cupPos_12 = GetCupPositions(coffeeShopBg.cups_12);
		
		yield return null;
	}
	
	/// <summary>
	/// Index i of the result matches cups[i], and only x and y of each local position are kept.
	/// </summary>
	private static Vector2[] GetCupPositions(tk2dSprite[] cups) {
		Vector2[] positions = new Vector2[cups.Length];
		for (int i = 0; i < positions.Length; i++) {
			positions[i] = cups[i].transform.localPosition;
		}

		return positions;
	}

	public override void OnMistake(RowEntity ent = null)
	{
	}

	public override void OnHit(HitType hitType, Beat beat)
	{
		// Get the row ID that pressed the hit
		int rowId = beat.rowID;
		// Rows above 1, such as the oneshot rows, never throw. If two rows hit in the same frame,
		// only one cup is thrown.
		if (playedHitActionThisFrame || rowId > 1) return;
		playedHitActionThisFrame = true;
		bool hit = hitType == HitType.Hit;
		// ThrowCoffee takes whether the press missed.
		ThrowCoffee(!hit);

		// Only a clean hit flashes the bubble, not a missed one.
		if (hit) FlashBubble();
	}

	public void SetTiredness(int t)
	{
		tiredness = t;
	}

	public void ChangeCountertopLayer()
	{
		coffeeShopFg.countertop.SetActive(false);
		coffeeShopFg.countertopSpecial.SetActive(true);
		coffeeShopBg.countertopBackground.SetActive(true);
	}
	
	private void FlashBubble() {
		RDRoom mainRoom = game.rooms[0];
		// Killing the running fade first means rapid hits restart at full opacity, and each then
		// fades to 0 over 2 seconds.
		mainRoom.quadMaterial.DOKill();
		mainRoom.quadMaterial.SetFloat("_Opacity", 1f);
		mainRoom.quadMaterial.DOFloat(0f, "_Opacity", 2f).SetEase(Ease.InSine);
	}

	private bool startedStack;

	private tk2dSprite[] currentStack;
	private Vector2[] currentStackPos;
	/// <summary>
	/// With the default -1, or any value other than 4, 8 or 12, the previous stack is kept. The cup
	/// index is not reset here; EndStack resets it.
	/// </summary>
	public void StartStack(int newStack = -1) {
		RDCoffeeShop cs = coffeeShopFg;
		
		FastBeatTrigger(true);
		
		// Collapse the current stack
		if (currentStack != null) {
			foreach (var cup in currentStack) {
				// Running tweens are jumped to their end before the cup is hidden, so no animation
				// is left half done on a hidden cup.
				cup.DOComplete();
				cup.gameObject.SetActive(false);
			}
		}

		// If specified, start a new stack
		if (newStack != -1) {
			switch (newStack) {
				case 4:
					currentStack = cs.cups_4;
					currentStackPos = cupPos_4;
					break;
				case 8:
					currentStack = cs.cups_8;
					currentStackPos = cupPos_8;
					break;
				case 12:
					currentStack = cs.cups_12;
					currentStackPos = cupPos_12;
					break;
			}
		}
		
		// Slide in the coffee man
		cs.SlideCoffeeMan(true);
		
		// Set things
		startedStack = true;
		SetExpressions(true);
	}

	private void ShowOrHideCustomers(int from, int to, bool hide, float dur = -1f) {
		// -1 stands for the default fade of 2 seconds.
		if (dur == -1f) dur = 2f;
		coffeeShopBg.ShowOrHideCustomers(from, to, hide, dur);
		coffeeShopFg.ShowOrHideCustomers(from, to, hide, dur);
	}

	public void HideCustomers(int from, int count) {
		// The range is inclusive, so from 3 with count 2 covers customers 3 and 4.
		int to = from + count - 1;
		ShowOrHideCustomers(from, to, true);
	}
	
	public void HideCole(int from) {
		int to = from;
		ShowOrHideCustomers(from, to, true, 4.5f);
	}

	public void ShowCustomers(int from, int count) {
		int to = from + count - 1;
		ShowOrHideCustomers(from, to, false);
	}

	public void EndStack() {
		// The coffee man slides out 0.15 seconds later, while the stack state resets at once.
		DOVirtual.DelayedCall(0.15f, delegate {
			coffeeShopFg.SlideCoffeeMan(false);
		});
		startedStack = false;
		currentCup = 0;
		FastBeatTrigger(false);
		SetExpressions(false);
	}

	public void TransitionToNight() {
		coffeeShopFg.TransitionToNight();
		coffeeShopBg.TransitionToNight();
	}

	public void DisableNightLights() {
		coffeeShopFg.lights_night.gameObject.SetActive(false);
	}

	private void SetExpressions(bool stacking) {
		// Tiredness 0 gives no suffix, 1 gives "Tired", and any other value gives "VeryTired". For
		// example, tiredness 2 while stacking yields "neutralVeryTired" and "throwVeryTired".
		string tiredAnimSuffix = tiredness == 0 ? "" : tiredness == 1 ? "Tired" : "VeryTired";
		
		string neutralAnimName = "neutral" + tiredAnimSuffix;
		string stackAnimName = stacking ? "throw" + tiredAnimSuffix : neutralAnimName;

		// When not stacking, the happy animation is turned off and its name equals the neutral
		// one. Misses show no reaction whenever tiredness is not 0.
		oneshotRow.character.noHappy = !stacking;
		oneshotRow.character.noMiss = tiredness != 0;
		oneshotRow.character.neutralAnimName = neutralAnimName;
		oneshotRow.character.happyAnimName = stackAnimName;
	}
	
	private int currentCup;
	private Vector2[] cupPos_4;
	private Vector2[] cupPos_8;
	private Vector2[] cupPos_12;
	private void ThrowCoffee(bool miss) {
		// Hits only throw while a stack is open. EndStack or a miss closes it.
		if (!startedStack) return;
		// If no stack was ever chosen, the 4-cup stack is used.
		if (currentStack == null) {
			currentStack = coffeeShopFg.cups_4;
			currentStackPos = cupPos_4;
		}
		// Hits after the last cup has been thrown are ignored until EndStack resets the index.
		if (currentCup >= currentStack.Length) return;
		
		tk2dSprite cup = currentStack[currentCup];
		Vector2 origPosition = currentStackPos[currentCup];
		Vector2 baristaPosition = new Vector2(15f, 16f);
		// A missed throw flies in a lower arc, 30 units high instead of 60.
		float height = miss ? 30f : 60f;
		// The throw starts after 4/24 of a second, about 0.167 s. The cup and its target are
		// captured as locals, so the delayed code still uses this cup even though currentCup
		// advances right away.
		DOVirtual.DelayedCall((1f / 24f) * 4f, delegate
		{
			cup.gameObject.SetActive(true);
			cup.transform.localPosition = baristaPosition;
			cup.transform.DOLocalJump(origPosition, height, 1, 0.5f).SetEase(Ease.Linear).OnComplete( () => {
				cup.transform.DOShakePosition(0.2f, 1, 10, 90f, true, true);
			});
			// The rotation is reset first, so every spin turns from 0 to 720 degrees, two full
			// turns.
			cup.Rotate2D(0f, false);
			cup.transform.DORotate(new Vector3(0f, 0f, 720f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutCubic);
			if (miss)
			{
				// Closing the stack at once stops further throws. The collapse waits 0.5 seconds,
				// which matches the length of the throw's jump.
				startedStack = false;
				DOVirtual.DelayedCall(0.5f, delegate
				{
					CollapseStack();
				});
				SetExpressions(false);
			}
		});
		currentCup++;
	}
	/// <summary>
	/// Each cup falls to a random y from -60 to -31, spins 90 to 419 degrees and fades out over 0.1
	/// to 0.5 seconds. It is then restored to its rest y, full alpha and zero rotation and hidden,
	/// so it can be thrown again.
	/// </summary>
	private void CollapseStack() {
		for(int i = 0; i < currentStack.Length; i++)
		{
			tk2dSprite cup = currentStack[i];
			cup.DOComplete();
			Vector2 origPosition = currentStackPos[i];
			float time = UnityEngine.Random.Range(0.1f, 0.5f);

			int goToY = UnityEngine.Random.Range(-60, -30);
			int rotation = UnityEngine.Random.Range(90, 420);

			cup.transform.DOLocalJump(origPosition.WithY(goToY), 10, 1, time).SetEase(Ease.Linear);
			cup.transform.DORotate(new Vector3(0f, 0f, rotation), time, RotateMode.Fast).SetEase(Ease.Linear);
			cup.DOFade(0f, time).SetEase(Ease.Linear).OnComplete( delegate {
				cup.transform.LocalMoveY(origPosition.y);
				cup.color = cup.color.WithAlpha(1f);
				cup.Rotate2D(0f, false);
				cup.gameObject.SetActive(false);
			});
			coffeeShopFg.coffeeMan.Play("Coffeeman_miss", true);
		}
	}

	#region Conductor
	public override void Update() {
		playedHitActionThisFrame = false;
	}

	/// <summary>
	/// Lights go to level 3 during a long cue, meaning after a BeepReady, and to level 2 otherwise.
	/// </summary>
	public override void BeepGet(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		coffeeShopFg.SetLights(doingLongCue ? 3 : 2);
	}

	public override void BeepSet(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		coffeeShopFg.SetLights(4);
	}

	public override void BeepGo(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		coffeeShopFg.SetLights(0);
		doingLongCue = false;
		playedRea = false;
	}
	
	public void OpenDoor() {
		coffeeShopFg.OpenDoor(true, false);
	}

	/// <summary>
	/// When run as a coroutine, this clears the per-frame guard once the current frame ends.
	/// </summary>
	private IEnumerator EnableHitAction() {
		// Wait until the end of the frame
		yield return new WaitForEndOfFrame();
		playedHitActionThisFrame = false;
	}

	public override void BeepReady(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		doingLongCue = true;
		// The first ready beat of a cue sets light level 1 and later ones set level 2, until
		// BeepGo clears playedRea.
		coffeeShopFg.SetLights(playedRea ? 2 : 1);
		playedRea = true;
	}
	#endregion
}
