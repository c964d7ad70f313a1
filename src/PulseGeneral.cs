/*
 * Punches the object's scale on frames where the conductor reports a beat, then restores the scale
 * captured in Start.
 */
using DG.Tweening;
using RDLevelEditor;
using UnityEngine;

public class PulseGeneral  : RDBase {
	Vector3 initialScale = Vector3.one;
	public float scale = 0.02f;
	private scrConductor conductor;

	void Start () {
		initialScale = transform.localScale;
		conductor = base.conductor;
	}

	void Update () {
		if (!enabled) return;

		// This equality holds only on the beat's own frame.
		if (conductor.lastOnBeatFrame == Time.frameCount) {
			transform.DOPunchScale(transform.localScale * scale, 0.1f, 10, 1f).OnComplete(() => { transform.localScale = initialScale; });
		}
	}
}
