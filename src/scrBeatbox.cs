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

	public void SetBeatSkip(bool enable)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSynco(bool synco)
	{
		throw new NotImplementedException("gap");
	}
}
