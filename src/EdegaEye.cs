using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One eye of an eye wall: its lid closes by squashing it flat, and its pupil turns toward the wall's target.
/// </summary>
public class EdegaEye : MonoBehaviour
{
	public Transform targetTransform;
	public Transform pupil;
	public bool closed;
	public Vector3 position;

	public Tween DoBlink(bool close)
	{
		closed = close;
		transform.DOKill();
		return transform.DOScaleY(close ? 0f : 1f, 0.25f);
	}

	public void ToggleBlink()
	{
		DoBlink(!closed);
	}

	private void LateUpdate()
	{
		Vector3 look = targetTransform.localPosition - transform.localPosition;
		pupil.localPosition = look.magnitude > 4f ? look.normalized * 4f : look;
	}
}
