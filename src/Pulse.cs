/*
 * Punches the object's scale on each beat, then snaps it back to the scale captured in Start.
 */
using DG.Tweening;
using UnityEngine;

public class Pulse : InvisibleEntity {
	Vector3 initialScale = Vector3.one;
	public float scale = 0.02f;

	void Start () {
		initialScale = transform.localScale;
	}

	public override void OnBeat () {
		if (!enabled) return;
		transform.DOPunchScale(transform.localScale * scale, 0.1f, 10, 1f).OnComplete(() => { transform.localScale = initialScale; });
	}
}
