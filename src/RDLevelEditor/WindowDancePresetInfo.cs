/*
 * Plain settings for one window dance preset: target position, speed, amplitude, angle, frequency,
 * period, easing choices and ease duration.
 */
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	public class WindowDancePresetInfo
	{
		public WindowDancePreset preset;
		public SamePresetBehavior samePresetBehavior;
		public Vector2 pos;
		public float speed;
		public Vector2 amplitude;
		public float angle;
		public float frequency;
		public float period;
		public EasingType easeType;
		public Ease subEase;
		public float easeDur;
		public Ease ease;
	}
}
