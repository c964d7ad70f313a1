/*
 * Sets the HUD overlay's alpha from a named curve over the course of a bar.
 */
using RDLevelEditor;
using UnityEngine;

public class RDCurveFade : RDBase
{
	public RDAnimationCurves curves;
	private AnimationCurve currentCurve;

	public string fadingCurve {
		set => currentCurve = curves.Get(value);
	}

	private void Update() {
		if (currentCurve == null || game.audioPaused)
			return;

		// Takes seconds since the next bar's start over the bar length. For example, crotchet 0.5
		// s, 4 per bar and 1 s in gives 0.5.
		float songPosBeat = ((float)(conductor.visualPos - conductor.startOfNextBar) + RDCalibration.calibration_v + RDCalibration.latency) / (conductor.crotchet * conductor.crotchetsPerBar); // percentage of length of curve
		Vfx.hudCameraOverlay.alpha = currentCurve.Evaluate(songPosBeat);
	}
}
