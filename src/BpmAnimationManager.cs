/*
 * Holds a bpm value that SetBpm replaces after a DOTween delay of delay seconds.
 */
using DG.Tweening;
using UnityEngine;

public class BpmAnimationManager : MonoBehaviour
{
	public float bpm;

	public void SetBpm(float bpm, float delay)
	{
		DOVirtual.DelayedCall(delay, () => this.bpm = bpm);
	}
}
