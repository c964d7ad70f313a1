// Stand-in for DG.Tweening (DOTween): the tween manager, virtual tweens, easing formulas and the hidden runner that drives them.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static float timeScale = 1;
		internal static Ease defaultEaseType = Ease.OutQuad;
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				if (!ReferenceEquals(runner, null))
				{
					tweens.Clear();
				}
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void UpdateAll()
		{
			foreach (var t in tweens.ToArray())
			{
				if (!t.active)
				{
					continue;
				}
				if (t.target is UnityEngine.Object o && o == null)
				{
					t.DoKill();
					continue;
				}
				try
				{
					t.Update((t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale * t.timeScale);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					t.DoKill();
				}
			}
		}

		internal static TweenerCore<T1, T2, P> New<T1, T2, P>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> read, Func<TweenerCore<T1, T2, P>, float, T1> plug, object target = null) where P : struct
		{
			return Add(new TweenerCore<T1, T2, P> { getter = getter, setter = setter, endValue = endValue, duration = duration, read = read, plug = plug, target = target });
		}

		internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

		internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * t;

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

		internal static Vector4 Lerp(Vector4 a, Vector4 b, float t) => new Vector4(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t), Lerp(a.w, b.w, t));

		internal static Color Lerp(Color a, Color b, float t) => a + (b - a) * t;

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return New<float, float, FloatOptions>(getter, setter, endValue, duration, v => v, (t, e) => Lerp(t.startValue, t.endValue, e));
		}

		public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return New<int, int, NoOptions>(getter, setter, endValue, duration, v => v, (t, e) => (int)Math.Round(Lerp(t.startValue, t.endValue, e)));
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return New<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, (t, e) => Lerp(t.startValue, t.endValue, e));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return New<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, (t, e) => Lerp(t.startValue, t.endValue, e));
		}

		public static TweenerCore<Vector4, Vector4, VectorOptions> To(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
		{
			return New<Vector4, Vector4, VectorOptions>(getter, setter, endValue, duration, v => v, (t, e) => Lerp(t.startValue, t.endValue, e));
		}

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return New<Color, Color, ColorOptions>(getter, setter, endValue, duration, v => v, (t, e) => Lerp(t.startValue, t.endValue, e));
		}

		public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return New<Color, Color, ColorOptions>(getter, setter, new Color(0, 0, 0, endValue), duration, v => v, (t, e) =>
			{
				Color c = t.getter();
				c.a = Lerp(t.startValue.a, t.endValue.a, e);
				return c;
			});
		}

		public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1)
		{
			int n = Math.Max(2, vibrato);
			var points = new Vector3[n + 1];
			for (int i = 0; i < n; i++)
			{
				points[i] = direction * ((i % 2 == 0 ? 1 : -elasticity) * (1 - (float)i / n));
			}
			return Waypoints(getter, setter, points, duration, null);
		}

		internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Waypoints(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] offsets, float duration, object target)
		{
			var tween = New<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, offsets, duration, v => new[] { v }, (t, e) =>
			{
				float f = e * t.endValue.Length;
				int i = Math.Min((int)f, t.endValue.Length - 1);
				return t.startValue[0] + Lerp(i == 0 ? Vector3.zero : t.endValue[i - 1], t.endValue[i], f - i);
			}, target);
			tween.easeType = Ease.Linear;
			return tween;
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			if (targetOrId == null)
			{
				return 0;
			}
			foreach (var t in tweens.ToArray())
			{
				if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))
				{
					t.Kill(complete);
					n++;
				}
			}
			return n;
		}

		public static int KillAll(bool complete = false, params object[] idsOrTargetsToExclude)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
			{
				if (Array.Exists(idsOrTargetsToExclude, x => Equals(x, t.id) || Equals(x, t.target)))
				{
					continue;
				}
				t.Kill(complete);
				n++;
			}
			return n;
		}

		internal static int Complete(object target)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
			{
				if (Equals(t.target, target))
				{
					t.Complete();
					n++;
				}
			}
			return n;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(ignoreTimeScale);
		}

		public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
		{
			return DOTween.Lerp(from, to, EaseManager.Evaluate(easeType, lifetimePercentage, 1, 1.70158f, 0));
		}
	}

	public static class EaseManager
	{
		public static float Evaluate(Ease ease, float time, float duration, float overshootOrAmplitude, float period)
		{
			if (duration <= 0)
			{
				return 1;
			}
			float t = time / duration, s = overshootOrAmplitude;
			switch (ease)
			{
				case Ease.Linear:
				// The four Flash eases return plain linear time in this stub. In DOTween they
				// flash, using the overshoot as the number of flashes and the period as the ease
				// power.
				case Ease.Flash:
				case Ease.InFlash:
				case Ease.OutFlash:
				case Ease.InOutFlash:
					return t;
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
				case Ease.InQuad: return In(t, 2);
				case Ease.InOutQuad: return InOut(t, 2);
				case Ease.InCubic: return In(t, 3);
				case Ease.OutCubic: return Out(t, 3);
				case Ease.InOutCubic: return InOut(t, 3);
				case Ease.InQuart: return In(t, 4);
				case Ease.OutQuart: return Out(t, 4);
				case Ease.InOutQuart: return InOut(t, 4);
				case Ease.InQuint: return In(t, 5);
				case Ease.OutQuint: return Out(t, 5);
				case Ease.InOutQuint: return InOut(t, 5);
				case Ease.InExpo: return t == 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t == 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t == 0 || t == 1)
					{
						return t;
					}
					return t < 0.5f ? 0.5f * MathF.Pow(2, 20 * t - 10) : 0.5f * (2 - MathF.Pow(2, -20 * t + 10));
				case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
				case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
				case Ease.InBack: return t * t * ((s + 1) * t - s);
				case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				case Ease.InOutBack:
					s *= 1.525f;
					t *= 2;
					if (t < 1)
					{
						return 0.5f * t * t * ((s + 1) * t - s);
					}
					t -= 2;
					return 0.5f * (t * t * ((s + 1) * t + s) + 2);
				case Ease.InElastic:
				case Ease.OutElastic:
				case Ease.InOutElastic:
					return Elastic(ease, t, s, period);
				case Ease.InBounce: return 1 - OutBounce(1 - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) * 0.5f : OutBounce(2 * t - 1) * 0.5f + 0.5f;
				case Ease.INTERNAL_Zero: return 1;
				default: return Out(t, 2);
			}
		}

		static float In(float t, int n) => MathF.Pow(t, n);

		static float Out(float t, int n) => 1 - MathF.Pow(1 - t, n);

		static float InOut(float t, int n) => t < 0.5f ? MathF.Pow(2, n - 1) * MathF.Pow(t, n) : 1 - MathF.Pow(-2 * t + 2, n) / 2;

		static float Elastic(Ease ease, float t, float a, float p)
		{
			if (t == 0 || t == 1)
			{
				return t;
			}
			if (p == 0)
			{
				p = ease == Ease.InOutElastic ? 0.45f : 0.3f;
			}
			float s;
			if (a < 1)
			{
				a = 1;
				s = p / 4;
			}
			else
			{
				s = p / (2 * MathF.PI) * MathF.Asin(1 / a);
			}
			float Wave(float x) => a * MathF.Pow(2, 10 * x) * MathF.Sin((x - s) * 2 * MathF.PI / p);
			switch (ease)
			{
				case Ease.InElastic: return -Wave(t - 1);
				case Ease.OutElastic: return a * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * 2 * MathF.PI / p) + 1;
				default:
					t = t * 2 - 1;
					return t < 0 ? -0.5f * Wave(t) : a * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * 2 * MathF.PI / p) * 0.5f + 1;
			}
		}

		static float OutBounce(float t)
		{
			if (t < 1 / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2 / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}

	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.UpdateAll();
		}
	}
}
