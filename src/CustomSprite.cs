using System;
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class CustomSprite : InvisibleEntity
{
	public Renderer renderer;
	public CustomAnimation customAnimation;
	public Vector2 tileOffset;
	public Vector2 tileAmount = Vector2.one;

	[NonSerialized] public Tween positionTweenX;
	[NonSerialized] public Tween positionTweenY;
	[NonSerialized] public Tween scaleTweenX;
	[NonSerialized] public Tween scaleTweenY;
	[NonSerialized] public Tween pivotTweenX;
	[NonSerialized] public Tween pivotTweenY;
	[NonSerialized] public Tween tilingTweenX;
	[NonSerialized] public Tween tilingTweenY;
	[NonSerialized] public Tween borderTween;
	[NonSerialized] public Tween tintTween;

	public void PlayExpression(string expression, float speed)
	{
		throw new NotImplementedException("gap");
	}

	public void Rotate(float angle, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetTileSpeedX(float speed, TilingType tilingType, float duration, Ease ease, float interval, float startBeat)
	{
		throw new NotImplementedException("gap");
	}

	public void SetTileSpeedY(float speed, TilingType tilingType, float duration, Ease ease, float interval, float startBeat)
	{
		throw new NotImplementedException("gap");
	}
}
