/*
 * RestartExternal stops this component's coroutines and kills the DOTween tweens that target its
 * transform.
 */
using DG.Tweening;
using UnityEngine;

public class RhythmStackerManager : MonoBehaviour
{
	public scnIanDesktop ianDesktop;

	public void RestartExternal()
	{
		StopAllCoroutines();
		transform.DOKill();
	}
}
