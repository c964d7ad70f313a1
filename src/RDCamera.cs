using System;
using DG.Tweening;
using UnityEngine;

public class RDCamera : RDBase
{
	public Camera camera;
	public Vector2 customScale = Vector2.one;
	public float zoom = 1f;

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

	protected virtual void UpdateCameraSize(int windowIndex = -1)
	{
		throw new NotImplementedException("gap");
	}

	public void PulseCamera(float zoom, float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void Zoom(float zoom, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void Rotate(float angle, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void ClearSmoothShake()
	{
		throw new NotImplementedException("gap");
	}

	public void ClearRotateShake()
	{
		throw new NotImplementedException("gap");
	}
}
