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

	public RowEntity targetCharacterRowEnt;

	public Transform characterContainer;

	public Transform heartContainer;

	public Transform hitstripCenter;

	public RowVisibilityMode appearance;

	public bool customPosition;

	public bool hideHitFX;

	public int sortDepth;

	public int rowMisses;

	public float pivot;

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
	/// Builds a row's objects: the character, the heart, the player box and six beat boxes.
	/// </summary>
	public static RowEntity Create(Row row, Character character)
	{
		RowEntity ent = new GameObject("Row" + row.id).AddComponent<RowEntity>();
		ent.row = row;
		ent.character = Part<scrChar>(ent, "Character");
		ent.character.character = character;
		ent.heart = Part<scrHeart>(ent, "Heart");
		ent.heart.ent = ent;
		ent.playerBox = Part<scrPlayerbox>(ent, "Playerbox");
		ent.playerBox.row = row;
		ent.classicRowController = Part<ClassicRowController>(ent, "Classic");
		ent.classicRowController.beatboxes = new scrBeatbox[6];
		for (int i = 0; i < 6; i++)
		{
			ent.classicRowController.beatboxes[i] = Part<scrBeatbox>(ent.classicRowController, "Beatbox" + i);
			ent.classicRowController.beatboxes[i].index = i;
		}
		ent.oneshotRowController = Part<OneshotRowController>(ent, "Oneshot");
		ent.oneshotRowController.waveManager = Part<OneshotWaveManager>(ent.oneshotRowController, "Wave");
		ent.gameObject.SetActive(false);
		return ent;
	}

	private static T Part<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		if (typeof(Entity).IsAssignableFrom(typeof(T)))
		{
			go.AddComponent<MeshRenderer>().enabled = false;
		}
		T part = go.AddComponent<T>();
		part.transform.SetParent(parent.transform, false);
		return part;
	}

	public void Present(bool start)
	{
		gameObject.SetActive(true);
		Debug.Log(FormattableString.Invariant($"Row {row.id}: {row.rowType} {character.character} for {row.GetCurrentPlayer()} in room {row.room}"));
	}

	public void Show(ShowAnimationType animation, bool instant, bool showCharacter)
	{
		throw new NotImplementedException("gap");
	}

	public void Hide(bool onlyRow, bool performEffects = true)
	{
		gameObject.SetActive(false);
	}

	public void Reposition(int height, bool instant)
	{
		throw new NotImplementedException("gap");
	}

	public void Rotate(float angle, float duration, Ease ease, MoveRowTarget target)
	{
		throw new NotImplementedException("gap");
	}

	public void ChangeCharacter(Character newCharacter, bool smooth = false)
	{
		throw new NotImplementedException("gap");
	}

	public void ChangeCharacterCustom(string customCharacter, bool smooth)
	{
		throw new NotImplementedException("gap");
	}

	public void CrackAdvance(float weight, bool playSound = true)
	{
		rowMisses++;
		heart.SetMisses(rowMisses);
	}

	public void Heal(float weight)
	{
		rowMisses = Mathf.Max(0, rowMisses - Mathf.CeilToInt(weight));
		heart.SetMisses(rowMisses);
	}

	public void SetRowLength(int length, float duration)
	{
		row.rowLengthForNarration = length;
	}

	public void SetEffect(RowEffect effect)
	{
		throw new NotImplementedException("gap");
	}

	public void SetMaterial(bool useMaterial, RDShaderProperties shaderProperties)
	{
		usesOwnShaderData = useMaterial;
		if (useMaterial)
		{
			shaderData = shaderProperties;
		}
	}

	public void SetOverrideAdditiveColor(Color color)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSortLayer(string sortingLayer)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSortOrder(int order, bool reorderOthers = true)
	{
		throw new NotImplementedException("gap");
	}

	public void TintIfCPU(bool show)
	{
	}

	public void UpdatePlayerSprites()
	{
	}
}
