/*
 * Moves one on-screen arm between hidden, rest and raised heights with tweens, and controls
 * whether its sprites are visible. Awake records the placed position as rest and drops the arm out
 * of view, and Start hides its sprites. As a result, an arm appears only once Toggle asks for a
 * visible action. Flags such as nervous and catching are only stored here.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RDArm : MonoBehaviour
{
	public RDPlayer player;
	public Entity hand;
	public Entity button;
	public Entity buttonEffect;
	public Entity[] allSprites = new Entity[0];
	public Entity[] dontOutline = new Entity[0];
	public bool playerCanUse = true;
	public bool cpuCanUse = true;
	[NonSerialized] public HandAction currentAction = HandAction.Hide;
	[NonSerialized] public DefibMode defibMode;
	[NonSerialized] public bool nervous;
	[NonSerialized] public bool catching;

	/// <summary>
	/// Shared by every arm, so each hand name gets one sprite that is created once and reused.
	/// </summary>
	private static readonly Dictionary<string, Sprite> handSprites = new Dictionary<string, Sprite>();

	private Vector3 restPosition;

	private void Awake()
	{
		// Must be read before the move below, since every target position is an offset from it.
		restPosition = transform.localPosition;
		transform.localPosition = PositionFor(HandAction.Hide);
	}

	private void Start()
	{
		SetVisible(false);
	}

	/// <summary>
	/// Hidden arms sit below the screen, returned ones at their place in the scene, raised ones above it.
	/// </summary>
	private Vector3 PositionFor(HandAction action)
	{
		// With rest at (0, 10, 0), Show targets (0, 50, 0), Hide targets (0, -50, 0) and any
		// action not listed targets (0, 30, 0).
		float y = action switch
		{
			HandAction.Hide => -60f,
			HandAction.Return => 0f,
			HandAction.Show => 40f,
			_ => 20f
		};
		return restPosition + new Vector3(0f, y, 0f);
	}

	public void SetToCharacter(Character character)
	{
		// Character.Player uses the player's name and other characters use their own, followed by
		// " hand".
		string name = (character == Character.Player ? player.ToString() : character.ToString()) + " hand";
		if (!handSprites.TryGetValue(name, out Sprite sprite))
		{
			sprite = handSprites[name] = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			sprite.name = name;
		}
		((SpriteRenderer)hand.shaderRenderer).sprite = sprite;
	}

	public void SetDefibMode(DefibMode mode)
	{
		defibMode = mode;
	}

	public void SetVisible(bool visible)
	{
		foreach (Entity ent in allSprites)
		{
			ent.visible = visible;
		}
	}

	/// <summary>
	/// Moves the arm to the action's place over timeMultiplier seconds; a short raise comes back to rest at once.
	/// </summary>
	public void Toggle(HandAction action, float timeMultiplier, bool returnImmediately, bool forceRaise)
	{
		// Repeating the current action does nothing unless forceRaise restarts it.
		if (action == currentAction && !forceRaise)
		{
			return;
		}
		currentAction = action;
		// Stops any move still running so two tweens never fight over the position.
		transform.DOKill();
		if (action != HandAction.Hide)
		{
			// Sprites become visible before the move so the arm is seen on its way. A hide only
			// turns them off when its move ends.
			SetVisible(true);
		}
		Tween move = transform.DOLocalMove(PositionFor(action), timeMultiplier);
		if (action == HandAction.Hide)
		{
			move.OnComplete(() => SetVisible(false));
		}
		else if (returnImmediately && action == HandAction.Show)
		{
			// Recorded as Return at once, so a later Toggle(Return) is ignored while the arm is
			// still rising.
			currentAction = HandAction.Return;
			move.OnComplete(() => transform.DOLocalMove(PositionFor(HandAction.Return), timeMultiplier).Done());
		}
		move.Done();
	}

	public void ToggleNervous(bool on)
	{
		nervous = on;
	}

	public void ToggleCatching(bool on)
	{
		catching = on;
	}
}
