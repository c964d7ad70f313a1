/*
 * Explode clears dead and scales the transform up by sizeMultiplier over duration times
 * durationMultiplier. It sets dead again when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class DetonatorHeatwave : MonoBehaviour
{
	public bool dead = true;
	public float duration = 0.5f;
	public float durationMultiplier = 1f;
	public float distortionMultiplier = 1f;
	public float sizeMultiplier = 1f;

	public void Explode()
	{
		dead = false;
		transform.DOScale(transform.localScale * sizeMultiplier, duration * durationMultiplier).OnComplete(() => dead = true);
	}
}
