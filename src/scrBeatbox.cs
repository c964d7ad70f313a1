using System;
using DG.Tweening;
using UnityEngine;

public class scrBeatbox : MonoBehaviour
{
	public int index;

	public char pulseMode;

	public void TweenBend(float amount, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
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
