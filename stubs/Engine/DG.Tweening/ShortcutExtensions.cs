// Stand-in for DG.Tweening (DOTween): the DO* shortcuts on engine and UI objects that the scripts call.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Builds the DO* shortcuts by wrapping a property's getter and setter in tweens that
	/// interpolate from the start value to the end value. FloatTo, ColorTo, AlphaTo, VectorTo and
	/// Rotate are the shared builders, and shakes are played as waypoint paths. Single-axis
	/// shortcuts pass an axis index, so each step reads the other components back from the live
	/// property. The ShakeRandomnessMode values are accepted but never read.
	/// </summary>
	public enum ShakeRandomnessMode { Full, Harmonic }

	public static class ShortcutExtensions
	{
		/// <summary>
		/// DOTween draws shake directions from Unity's random state, but this stub uses a fixed
		/// seed, so the sequence of shake paths is the same on every run.
		/// </summary>
		static readonly System.Random random = new System.Random(1);

		internal static TweenerCore<float, float, FloatOptions> FloatTo(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target)
		{
			return DOTween.New<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, (t, e) => DOTween.Lerp(t.startValue, t.endValue, e), target);
		}

		internal static TweenerCore<Color, Color, ColorOptions> ColorTo(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, object target)
		{
			return DOTween.To(getter, setter, endValue, duration).SetTarget(target);
		}

		internal static TweenerCore<Color, Color, ColorOptions> AlphaTo(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, object target)
		{
			return DOTween.ToAlpha(getter, setter, endValue, duration).SetTarget(target);
		}

		internal static TweenerCore<Vector3, Vector3, VectorOptions> VectorTo(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target, int axis = -1, bool snapping = false)
		{
			return DOTween.New<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, (t, e) =>
			{
				Vector3 v = DOTween.Lerp(t.startValue, t.endValue, e);
				if (axis >= 0)
				{
					Vector3 c = t.getter();
					v = new Vector3(axis == 0 ? v.x : c.x, axis == 1 ? v.y : c.y, axis == 2 ? v.z : c.z);
				}
				return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
			}, target);
		}

		internal static TweenerCore<Vector2, Vector2, VectorOptions> VectorTo(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, object target, int axis = -1, bool snapping = false)
		{
			return DOTween.New<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, (t, e) =>
			{
				Vector2 v = DOTween.Lerp(t.startValue, t.endValue, e);
				if (axis >= 0)
				{
					Vector2 c = t.getter();
					v = new Vector2(axis == 0 ? v.x : c.x, axis == 1 ? v.y : c.y);
				}
				return snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v;
			}, target);
		}

		static Vector3[] Shake(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			var points = new Vector3[n + 1];
			float angle = (float)random.NextDouble() * 360;
			for (int i = 0; i < n; i++)
			{
				float k = fadeOut ? 1 - (float)i / n : 1;
				angle = angle - 180 + ((float)random.NextDouble() * 2 - 1) * randomness;
				float a = angle * MathF.PI / 180;
				points[i] = new Vector3(MathF.Cos(a) * strength.x, MathF.Sin(a) * strength.y, MathF.Cos(a) * strength.z) * k;
			}
			return points;
		}

		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

		public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);

		/// <summary>
		/// The withCallbacks argument is ignored in this stub, unlike DOTween, which forwards it to
		/// DOTween.Complete.
		/// </summary>
		public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target);

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.position, x => target.position = x, endValue, duration, target, -1, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.position, x => target.position = x, new Vector3(endValue, 0, 0), duration, target, 0, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.position, x => target.position = x, new Vector3(0, endValue, 0), duration, target, 1, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.localPosition, x => target.localPosition = x, endValue, duration, target, -1, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0, 0), duration, target, 0, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return VectorTo(() => target.localPosition, x => target.localPosition = x, new Vector3(0, endValue, 0), duration, target, 1, snapping);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return VectorTo(() => target.localScale, x => target.localScale = x, endValue, duration, target);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
		{
			return VectorTo(() => target.localScale, x => target.localScale = x, new Vector3(endValue, 0, 0), duration, target, 0);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
		{
			return VectorTo(() => target.localScale, x => target.localScale = x, new Vector3(0, endValue, 0), duration, target, 1);
		}

		static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode, object target)
		{
			return DOTween.New<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, q => q.eulerAngles, (t, e) =>
			{
				Vector3 s = t.startValue, end = t.endValue;
				switch (mode)
				{
					case RotateMode.Fast:
						float D(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
						return Quaternion.Euler(s + new Vector3(D(s.x, end.x), D(s.y, end.y), D(s.z, end.z)) * e);
					case RotateMode.LocalAxisAdd:
						return Quaternion.Euler(s) * Quaternion.Euler(end * e);
					// FastBeyond360 and WorldAxisAdd fall through to a plain Euler lerp here,
					// whereas DOTween's WorldAxisAdd adds the rotation around world axes on top of
					// the start rotation.
					default:
						return Quaternion.Euler(DOTween.Lerp(s, end, e));
				}
			}, target);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(() => target.rotation, x => target.rotation = x, endValue, duration, mode, target);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(() => target.localRotation, x => target.localRotation = x, endValue, duration, mode, target);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return DOTween.Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity).SetTarget(target);
		}

		/// <summary>
		/// randomnessMode is accepted but ignored in this stub, whereas DOTween shapes the shake
		/// differently for Harmonic.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
		{
			return DOTween.Waypoints(() => target.localPosition, x => target.localPosition = snapping ? new Vector3(MathF.Round(x.x), MathF.Round(x.y), MathF.Round(x.z)) : x, Shake(duration, strength, vibrato, randomness, fadeOut), duration, target);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
		{
			return target.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, snapping, fadeOut);
		}

		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
		{
			return target.transform.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, false, fadeOut).SetTarget(target);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
		{
			Vector3 start = target.localEulerAngles;
			return DOTween.Waypoints(() => start, x => target.localRotation = Quaternion.Euler(x), Shake(duration, strength, vibrato, randomness, fadeOut), duration, target);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
		{
			return target.DOShakeRotation(duration, new Vector3(0, 0, strength), vibrato, randomness, fadeOut);
		}

		public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			var jump = DOTween.New<Vector3, Vector3, VectorOptions>(() => target.localPosition, x => target.localPosition = x, endValue, duration, v => v, (t, e) =>
			{
				float f = e * Math.Max(1, numJumps) % 1;
				Vector3 v = DOTween.Lerp(t.startValue, t.endValue, e) + new Vector3(0, e >= 1 ? 0 : jumpPower * 4 * f * (1 - f), 0);
				return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
			}, target).SetEase(Ease.Linear);
			return DOTween.Sequence().Append(jump).SetTarget(target);
		}

		public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
		{
			return FloatTo(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, target);
		}

		public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, int propertyID, float duration)
		{
			return FloatTo(() => target.GetFloat(propertyID), x => target.SetFloat(propertyID, x), endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
		{
			return ColorTo(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration)
		{
			return ColorTo(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, int propertyID, float duration)
		{
			return ColorTo(() => target.GetColor(propertyID), x => target.SetColor(propertyID, x), endValue, duration, target);
		}

		public static TweenerCore<Vector4, Vector4, VectorOptions> DOVector(this Material target, Vector4 endValue, int propertyID, float duration)
		{
			return DOTween.To(() => target.GetVector(propertyID), x => target.SetVector(propertyID, x), endValue, duration).SetTarget(target);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
		{
			return FloatTo(() => target.volume, x => target.volume = x, Math.Clamp(endValue, 0, 1), duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return ColorTo(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return AlphaTo(() => target.color, x => target.color = x, endValue, duration, target);
		}
	}

	public static class ShortcutExtensions46
	{
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
		{
			return ShortcutExtensions.ColorTo(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return ShortcutExtensions.AlphaTo(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return ShortcutExtensions.FloatTo(() => target.alpha, x => target.alpha = x, endValue, duration, target);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.VectorTo(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, target, -1, snapping);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.VectorTo(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0), duration, target, 0, snapping);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.VectorTo(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0, endValue), duration, target, 1, snapping);
		}
	}
}
