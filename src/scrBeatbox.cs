using System;
using DG.Tweening;
using UnityEngine;

public class scrBeatbox : MonoBehaviour
{
	public int index;

	public char pulseMode;

	/// <summary>
	/// How much larger (or, below 0, smaller) than standard the ball is.
	/// </summary>
	public float bend;

	Tween bendTween;

	public void TweenBend(float amount, float duration, Ease ease)
	{
		bendTween?.Kill();
		bendTween = DOTween.To(() => bend, b =>
		{
			bend = b;
			transform.localScale = Vector3.one * (1f + b);
		}, amount, duration).SetEase(ease);
	}

	public bool skipped;

	public bool synco;

	public void SetBeatSkip(bool enable)
	{
		skipped = !enable;
	}

	public void SetSynco(bool synco)
	{
		this.synco = synco;
	}
}
