/*
 * Controls a custom sprite's animation clips, rotation and texture tiling through DOTween. Tile
 * scrolling on each axis runs in one of two modes. In the first, a continuous speed is tweened
 * toward a target and LateUpdate integrates it into tileOffset. In the second, a periodic beat
 * pulse tweens the offset by a fixed step at each interval. LateUpdate writes the wrapped offset
 * and the tiling amount to the material, and OnDestroy removes any beat pulses still registered.
 */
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
	public Vector2 tileSpeed;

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
	[NonSerialized] public Tween rotationTween;
	/// <summary>
	/// Index 0 is the X axis and 1 the Y axis, matching how tileSpeed and tileOffset are indexed.
	/// </summary>
	private readonly Tween[] tileSpeedTweens = new Tween[2];
	private readonly scrExecuteOnPeriodicBeat[] tilePulses = new scrExecuteOnPeriodicBeat[2];

	public void PlayExpression(string expression, float speed)
	{
		// An expression name with no matching clip plays nothing.
		if (customAnimation.data.clips.TryGetValue(expression, out CustomAnimation.Clip clip))
		{
			customAnimation.Play(clip, true, speed, false);
		}
	}

	public void Rotate(float angle, float duration, Ease ease)
	{
		// The previous rotation tween is killed first so two tweens never drive the rotation at
		// once.
		rotationTween?.Kill();
		rotationTween = transform.DOLocalRotate(new Vector3(0f, 0f, angle), duration).SetEase(ease);
	}

	public void SetTileSpeedX(float speed, TilingType tilingType, float duration, Ease ease, float interval, float startBeat)
	{
		SetTileSpeed(0, speed, tilingType, duration, ease, interval, startBeat);
	}

	public void SetTileSpeedY(float speed, TilingType tilingType, float duration, Ease ease, float interval, float startBeat)
	{
		SetTileSpeed(1, speed, tilingType, duration, ease, interval, startBeat);
	}

	private void SetTileSpeed(int axis, float speed, TilingType tilingType, float duration, Ease ease, float interval, float startBeat)
	{
		// Both the old tween and the old pulse are cleared first, so switching modes leaves only
		// the new one running on this axis.
		tileSpeedTweens[axis]?.Kill();
		tilePulses[axis]?.Remove();
		tilePulses[axis] = null;
		if (tilingType == TilingType.Scroll)
		{
			tileSpeedTweens[axis] = DOTween.To(() => tileSpeed[axis], s => tileSpeed[axis] = s, speed, duration).SetEase(ease);
			return;
		}
		// Pulse mode zeroes the continuous speed so LateUpdate adds no drift between pulses.
		tileSpeed[axis] = 0f;
		tilePulses[axis] = scrExecuteOnPeriodicBeat.Add(() =>
		{
			// Kill(true) finishes the previous step at once, so each pulse starts from the full
			// previous offset; with speed 0.25 the offset goes 0.25, 0.5, 0.75 over three pulses.
			tileSpeedTweens[axis]?.Kill(true);
			tileSpeedTweens[axis] = DOTween.To(() => tileOffset[axis], s => tileOffset[axis] = s, tileOffset[axis] + speed, duration).SetEase(ease);
		}, interval, startBeat);
	}

	private void LateUpdate()
	{
		tileOffset += tileSpeed * Time.deltaTime;
		// The material is touched only after tiling or offset leaves its default;
		// Renderer.material creates a per-renderer material copy on first access.
		if (tileAmount != Vector2.one || tileOffset != Vector2.zero)
		{
			renderer.material.mainTextureScale = tileAmount;
			// The double modulo maps negative offsets into [0, 1): -0.3 gives (-0.3 + 1) % 1 =
			// 0.7.
			renderer.material.mainTextureOffset = new Vector2((tileOffset.x % 1f + 1f) % 1f, (tileOffset.y % 1f + 1f) % 1f);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		foreach (scrExecuteOnPeriodicBeat pulse in tilePulses)
		{
			pulse?.Remove();
		}
	}
}
