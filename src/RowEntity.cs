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

	public void Present(bool start)
	{
		throw new NotImplementedException("gap");
	}

	public void Show(ShowAnimationType animation, bool instant, bool showCharacter)
	{
		throw new NotImplementedException("gap");
	}

	public void Hide(bool onlyRow, bool performEffects = true)
	{
		throw new NotImplementedException("gap");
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
		throw new NotImplementedException("gap");
	}

	public void Heal(float weight)
	{
		throw new NotImplementedException("gap");
	}

	public void SetRowLength(int length, float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void SetEffect(RowEffect effect)
	{
		throw new NotImplementedException("gap");
	}

	public void SetMaterial(bool useMaterial, RDShaderProperties shaderProperties)
	{
		throw new NotImplementedException("gap");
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
		throw new NotImplementedException("gap");
	}

	public void UpdatePlayerSprites()
	{
		throw new NotImplementedException("gap");
	}
}
