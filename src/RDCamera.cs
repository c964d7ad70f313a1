/*
 * Orthographic camera whose view height is the canvas height divided by zoom plus pulse, with
 * tweens that animate zoom, pulse and rotation. Zoom and pulse both go through SetZoom, so a
 * running zoom tween and a decaying pulse combine instead of overriding each other.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RDCamera : RDBase
{
	public Camera camera;
	Vector2 scale = Vector2.one;
	public float zoom = 1f;

	public Vector2 customScale
	{
		get => scale;
		set
		{
			scale = value;
			// The setter stores the scale even before the camera is known, and only refreshes the
			// size once it is.
			if (camera != null)
			{
				UpdateCameraSize();
			}
		}
	}

	[NonSerialized] public Tween smoothShake;
	[NonSerialized] public Tween rotateShake;
	[NonSerialized] public Tween quad_MoveXTween;
	[NonSerialized] public Tween quad_MoveYTween;
	[NonSerialized] public Tween quad_AngleTween;
	[NonSerialized] public Tween quad_ZoomTween;

	public virtual void Awake()
	{
		camera = GetComponent<Camera>();
	}

	[NonSerialized] public Tween zoomTween;
	[NonSerialized] public Tween pulseTween;
	[NonSerialized] public Tween rotateTween;
	[NonSerialized] public float pulse;

	private void Start()
	{
		if (camera != null)
		{
			UpdateCameraSize();
		}
	}

	protected virtual void UpdateCameraSize(int windowIndex = -1)
	{
		// A canvas height of 360 with zoom 1 and pulse 0.2 gives size 360 * 0.5 / 1.2 = 150, so
		// raising zoom or pulse narrows the view. The aspect stays at 16:9 whatever the window is.
		camera.orthographicSize = scrVfxControl.CanvasHeight * 0.5f / (zoom + pulse);
		camera.aspect = 16f / 9f;
	}

	private void SetZoom(float zoom, float pulse)
	{
		this.zoom = zoom;
		this.pulse = pulse;
		UpdateCameraSize();
	}

	public void PulseCamera(float zoom, float duration)
	{
		pulseTween?.Kill(false);
		SetZoom(this.zoom, zoom);
		// The pulse jumps to the given amount at once, then eases back to 0 over the duration
		// while keeping the current zoom.
		pulseTween = DOTween.To(() => pulse, p => SetZoom(this.zoom, p), 0f, duration).SetEase(Ease.OutQuad);
	}

	public void Zoom(float zoom, float duration, Ease ease)
	{
		zoomTween?.Kill(false);
		// Killing without completion leaves zoom where the old tween stopped, and the new tween
		// starts from there.
		zoomTween = DOTween.To(() => this.zoom, z => SetZoom(z, pulse), zoom, duration).SetEase(ease);
	}

	public void Rotate(float angle, float duration, Ease ease)
	{
		rotateTween?.Kill(false);
		rotateTween = transform.DOLocalRotate(new Vector3(0f, 0f, angle), duration, RotateMode.FastBeyond360).SetEase(ease);
	}

	public void ClearSmoothShake()
	{
		// Kill(true) completes the shake, so it ends on its final values rather than freezing
		// midway.
		smoothShake?.Kill(true);
	}

	public void ClearRotateShake()
	{
		rotateShake?.Kill(true);
	}
}
