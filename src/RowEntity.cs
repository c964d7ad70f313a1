/*
 * Builds and runs a row's scene objects. Create makes a tree of child GameObjects: a parts
 * container holding the character and heart containers, the player box, a classic controller with
 * six beat boxes, and a oneshot controller with its wave. It leaves the tree inactive until
 * Present places it in its room, adds its id to the game's shared rowSortOrder list and shows it.
 * Show, Hide and ShowRowParts choose which controller is active from the row type. Each moving
 * axis keeps its tween in a field, so a new move can kill the one still running.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class RowEntity : InvisibleEntity
{
	public static Dictionary<string, Sprite> markersDict;

	public Row row;

	public scrChar character;

	public scrHeart heart;

	public scrPlayerbox playerBox;

	public ClassicRowController classicRowController;

	public OneshotRowController oneshotRowController;

	public SubdivisionSpotlightController subdivisionSpotlightController;

	public SpinningRows spinningRowsController;

	/// <summary>
	/// Create sets this to the entity itself.
	/// </summary>
	public RowEntity targetCharacterRowEnt;

	public Transform partsContainer;

	public Transform characterContainer;

	public Transform heartContainer;

	public Transform hitstripCenter;

	/// <summary>
	/// Written by Show and Hide: OnlyRow means parts without the character, and OnlyCharacter means
	/// the reverse.
	/// </summary>
	public RowVisibilityMode appearance;

	public bool customPosition;

	public bool hideHitFX;

	/// <summary>
	/// Holds the order last passed to SetSortOrder, even when that order was past the end of
	/// rowSortOrder.
	/// </summary>
	public int sortDepth;

	/// <summary>
	/// A running total of miss weight: CrackAdvance adds fractions, Heal removes whole numbers and
	/// never goes below 0.
	/// </summary>
	public float rowMisses;

	public float pivot;

	/// <summary>
	/// Set at once by Reposition, while the tween is still moving the transform there.
	/// </summary>
	public float y;

	[NonSerialized] public Tween positionTweenX;

	[NonSerialized] public Tween positionTweenY;

	[NonSerialized] public Tween scaleTweenX;

	[NonSerialized] public Tween scaleTweenY;

	[NonSerialized] public Tween pivotTweenX;

	[NonSerialized] public Tween charPositionTweenX;

	[NonSerialized] public Tween charPositionTweenY;

	[NonSerialized] public Tween charScaleTweenX;

	[NonSerialized] public Tween charScaleTweenY;

	[NonSerialized] public Tween heartPositionTweenX;

	[NonSerialized] public Tween heartPositionTweenY;

	[NonSerialized] public Tween heartScaleTweenX;

	[NonSerialized] public Tween heartScaleTweenY;

	/// <summary>
	/// One running rotation per target, indexed by the MoveRowTarget value cast to int; a new
	/// Rotate kills the tween in that slot first.
	/// </summary>
	private readonly Tween[] rotationTweens = new Tween[3];

	/// <summary>
	/// Builds a row's objects: the character, the heart, the player box and six beat boxes.
	/// </summary>
	public static RowEntity Create(Row row, Character character)
	{
		// For example, row id 3 gives a GameObject named "Row3".
		RowEntity ent = new GameObject("Row" + row.id).AddComponent<RowEntity>();
		ent.row = row;
		ent.targetCharacterRowEnt = ent;
		ent.partsContainer = Part<Transform>(ent, "Parts");
		ent.characterContainer = Part<Transform>(ent.partsContainer, "CharacterContainer");
		ent.heartContainer = Part<Transform>(ent.partsContainer, "HeartContainer");
		ent.character = Part<scrChar>(ent.characterContainer, "Character");
		// The character and the heart take their shader data from this entity, so SetEffect and
		// SetMaterial change how both are drawn.
		ent.character.shaderDataSource = ent;
		// This must come after the character exists, because ChangeCharacter calls SetCharacter on
		// it.
		ent.ChangeCharacter(character);
		ent.heart = Part<scrHeart>(ent.heartContainer, "Heart");
		ent.heart.shaderDataSource = ent;
		ent.heart.ent = ent;
		ent.playerBox = Part<scrPlayerbox>(ent.partsContainer, "Playerbox");
		ent.playerBox.row = row;
		ent.classicRowController = Part<ClassicRowController>(ent.partsContainer, "Classic");
		ent.classicRowController.beatboxes = new scrBeatbox[6];
		for (int i = 0; i < 6; i++)
		{
			ent.classicRowController.beatboxes[i] = Part<scrBeatbox>(ent.classicRowController, "Beatbox" + i);
			ent.classicRowController.beatboxes[i].index = i;
		}
		ent.oneshotRowController = Part<OneshotRowController>(ent.partsContainer, "Oneshot");
		ent.oneshotRowController.waveManager = Part<OneshotWaveManager>(ent.oneshotRowController, "Wave");
		// Init moves the spotlight controller under the character container, so it does not stay
		// directly under the row.
		ent.subdivisionSpotlightController = Part<SubdivisionSpotlightController>(ent, "Subdivisions");
		ent.subdivisionSpotlightController.Init(ent);
		// The row stays inactive until Present or Show turns it on.
		ent.gameObject.SetActive(false);
		return ent;
	}

	/// <summary>
	/// Makes a named child of parent and returns its T. A Transform is fetched instead of added,
	/// because every GameObject already has one. Entity types also get a disabled MeshRenderer, and
	/// scrChar and scrHeart get a tk2d sprite and animator before T is added.
	/// </summary>
	private static T Part<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		if (typeof(Entity).IsAssignableFrom(typeof(T)))
		{
			go.AddComponent<MeshRenderer>().enabled = false;
		}
		if (typeof(T) == typeof(scrChar) || typeof(T) == typeof(scrHeart))
		{
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
		}
		T part = typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
		part.transform.SetParent(parent.transform, false);
		return part;
	}

	/// <summary>
	/// Puts the row in its room's row container, last in the sort order, shows it and lays out the room.
	/// </summary>
	public void Present(bool start)
	{
		// This needs an entry in game.rooms for row.room.
		transform.SetParent(game.rooms[row.room].rowContainer, false);
		// Without this check, presenting the same row twice would list its id twice.
		if (!game.rowSortOrder.Contains(row.id))
		{
			game.rowSortOrder.Add(row.id);
		}
		// Because others are not renumbered, a row added to a two-row list simply gets order 2.
		SetSortOrder(game.rowSortOrder.IndexOf(row.id), false);
		// At level start the full animation plays; later the row appears at once with no effects.
		Show(start ? ShowAnimationType.FullAnimation : ShowAnimationType.InstantNoEffects, !start, true);
		game.rooms[row.room].RepositionRowsAndStrips(true);
		Debug.Log(FormattableString.Invariant($"Row {row.id}: {row.rowType} {character.character} for {row.GetCurrentPlayer()} in room {row.room}"));
	}

	/// <summary>
	/// Shows the row's parts, and its character unless only the row is asked for.
	/// </summary>
	public void Show(ShowAnimationType animation, bool instant, bool showCharacter)
	{
		appearance = showCharacter ? RowVisibilityMode.Visible : RowVisibilityMode.OnlyRow;
		gameObject.SetActive(true);
		ShowRowParts(true);
		character.visible = showCharacter;
	}

	/// <summary>
	/// Hides the row's parts and leaves its character as it is (onlyRow), or hides the whole row; its beats are still judged.
	/// </summary>
	public void Hide(bool onlyRow, bool performEffects = true)
	{
		appearance = onlyRow ? RowVisibilityMode.OnlyCharacter : RowVisibilityMode.Hidden;
		// The GameObject stays active in both modes; only the parts, and perhaps the character,
		// are switched off.
		gameObject.SetActive(true);
		ShowRowParts(false);
		if (!onlyRow)
		{
			character.visible = false;
		}
	}

	private void ShowRowParts(bool show)
	{
		heart.gameObject.SetActive(show);
		heart.visible = show;
		// At most one controller is active: the oneshot one for Oneshot rows and the classic one
		// for every other type.
		classicRowController.gameObject.SetActive(show && row.rowType != RowType.Oneshot);
		oneshotRowController.gameObject.SetActive(show && row.rowType == RowType.Oneshot);
	}

	/// <summary>
	/// Moves the row to its height in the room's layout, over half a second unless instant.
	/// </summary>
	public void Reposition(int height, bool instant)
	{
		y = height;
		// The previous Y tween is killed first so two moves cannot fight over the same axis.
		positionTweenY.Kill();
		positionTweenY = transform.DOLocalMoveY(height, instant ? 0f : 0.5f).Done();
	}

	public void Rotate(float angle, float duration, Ease ease, MoveRowTarget target)
	{
		// Character and Heart rotate only that child; any other target rotates the whole row.
		Transform t = target switch
		{
			MoveRowTarget.Character => character.transform,
			MoveRowTarget.Heart => heart.transform,
			_ => transform
		};
		rotationTweens[(int)target].Kill();
		rotationTweens[(int)target] = t.DOLocalRotate(new Vector3(0f, 0f, angle), duration).SetEase(ease).Done();
	}

	/// <summary>
	/// The row turns and scales about its pivot, a fraction of its length (the screen's width) from its start: the parts
	/// are drawn that far back from the row's place.
	/// </summary>
	private void LateUpdate()
	{
		// With pivot 0.5 the parts move left by half of Vfx.RDWidth, and with 0 they sit at the
		// row's own place. This runs in LateUpdate so it sees any pivot change made earlier in the
		// frame.
		partsContainer.localPosition = new Vector3(-pivot * Vfx.RDWidth, 0f, 0f);
	}

	public void ChangeCharacter(Character newCharacter, bool smooth = false)
	{
		// The base animations come from scrChar.baseCharacterAnimations; a character missing from
		// that dictionary throws.
		character.SetCharacter(newCharacter, scrChar.baseCharacterAnimations[newCharacter]);
	}

	public void ChangeCharacterCustom(string customCharacter, bool smooth)
	{
		// An unknown custom name leaves the current character as it is.
		if (game.currentLevel.customCharacterData.TryGetValue(customCharacter, out CustomAnimationData data))
		{
			character.SetCharacter(Character.Custom, data);
		}
	}

	public void CrackAdvance(float weight, bool playSound = true)
	{
		rowMisses += weight;
		if (!playSound)
		{
			// When playSound is false, the heart's misses field already holds the new total before
			// SetMisses runs.
			heart.misses = rowMisses;
		}
		heart.SetMisses(rowMisses);
	}

	public void Heal(float weight)
	{
		// The weight is rounded up before it is taken away: 2.5 misses healed by 0.2 become 1.5,
		// and healing 5 from 3 stops at 0.
		rowMisses = Mathf.Max(0, rowMisses - Mathf.CeilToInt(weight));
		heart.SetMisses(rowMisses);
	}

	public void SetRowLength(int length, float duration)
	{
		row.rowLengthForNarration = length;
	}

	public void SetEffect(RowEffect effect)
	{
		// Only Electric turns the noise texture on; any other effect sets its power to 0.
		usesOwnShaderData = true;
		shaderData.noiseTexturePower = effect == RowEffect.Electric ? 1f : 0f;
	}

	public void SetMaterial(bool useMaterial, RDShaderProperties shaderProperties)
	{
		// When useMaterial is false, the stored shader data is kept unchanged.
		usesOwnShaderData = useMaterial;
		if (useMaterial)
		{
			shaderData.CopyFrom(shaderProperties);
		}
	}

	public void SetOverrideAdditiveColor(Color color)
	{
		SetAdditiveColor(color);
	}

	public void SetSortLayer(string sortingLayer)
	{
		character.shaderRenderer.sortingLayerName = sortingLayer;
		heart.shaderRenderer.sortingLayerName = sortingLayer;
	}

	/// <summary>
	/// Sets the row's place in the sort order (its depth and its sprites' order); with reorderOthers the other rows are
	/// numbered again around it.
	/// </summary>
	public void SetSortOrder(int order, bool reorderOthers = true)
	{
		sortDepth = order;
		character.shaderRenderer.sortingOrder = order;
		heart.shaderRenderer.sortingOrder = order;
		if (reorderOthers)
		{
			// Worked example: with the list [4,7,9] and row 7 given order 9, the remove leaves
			// [4,9] and the insert goes at Clamp(9,0,2)=2, giving [4,9,7]. Row 4 then gets order 0
			// and row 9 gets 1, while row 7 keeps sortDepth 9.
			game.rowSortOrder.Remove(row.id);
			game.rowSortOrder.Insert(Mathf.Clamp(order, 0, game.rowSortOrder.Count), row.id);
			for (int i = 0; i < game.rowSortOrder.Count; i++)
			{
				Row other = game.rows[game.rowSortOrder[i]];
				if (other != row && other.ent != null)
				{
					other.ent.SetSortOrder(i, false);
				}
			}
		}
	}

	public void TintIfCPU(bool show)
	{
	}

	public void UpdatePlayerSprites()
	{
	}
}
