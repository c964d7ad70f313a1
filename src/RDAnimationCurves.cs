/*
 * Asset that holds animation curves so they can be looked up by name.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationCurves", menuName = "RhythmDoctor/Animation Curves", order = 1)]
public class RDAnimationCurves : ScriptableObject {
	[Serializable] public struct AnimCurve {
		public string name;
		public AnimationCurve curve;
	}

	public AnimCurve[] curves;

	public AnimationCurve Get (string key) {
		foreach (AnimCurve c in curves) {
			if (c.name == key)
				return c.curve;
		}
		// The linear search returns the first match, and a missing key logs a message and returns
		// null.
		Debug.Log("Curve " + key + " not found!");
		return null;
	}
}
