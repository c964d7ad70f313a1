// Stand-in for DG.Tweening (DOTween): the chained settings and the control calls on tweens and sequences (null-tolerant, as the library's).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Setting calls write the tween's fields and return the same tween for chaining, and do
	/// nothing on null. Append, Join and Insert place a child at the sequence's current end, at the
	/// last insert time, or at an explicit time. Control calls move a tween through Render:
	/// Complete jumps to the full duration with callbacks, Goto and Rewind render without callbacks
	/// and then set the playing state, and Kill removes an active tween from the global list.
	/// </summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.easeType = ease;
				t.easeCurve = null;
				t.customEase = null;
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (t != null)
			{
				t.SetEase(ease).easeOvershootOrAmplitude = overshoot;
			}
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			if (t != null)
			{
				t.SetEase(Ease.INTERNAL_Custom).easeCurve = animCurve;
			}
			return t;
		}

		public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween
		{
			if (t != null)
			{
				t.SetEase(Ease.INTERNAL_Custom).customEase = customEase;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null)
			{
				t.delay = delay;
			}
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (t != null)
			{
				t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t != null)
			{
				t.id = id;
			}
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t != null)
			{
				t.target = target;
			}
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null)
			{
				t.isIndependentUpdate = isIndependentUpdate;
			}
			return t;
		}

		public static Tweener SetUpdate(this Tweener t, bool ignoreTimeScale) => SetUpdate<Tweener>(t, ignoreTimeScale);

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onComplete = action;
			}
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onUpdate = action;
			}
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onStart = action;
			}
			return t;
		}

		internal static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onStepComplete = action;
			}
			return t;
		}

		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onRewind = action;
			}
			return t;
		}

		public static TweenerCore<T1, T2, P> From<T1, T2, P>(this TweenerCore<T1, T2, P> t, T2 fromValue, bool setImmediately = true) where P : struct
		{
			if (t != null)
			{
				t.startValue = fromValue;
				t.hasFrom = true;
				if (setImmediately)
				{
					t.setter(t.plug(t, 0));
				}
			}
			return t;
		}

		public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> From(this TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> t, float fromValue, bool setImmediately = true)
		{
			return t.From(new Vector3(fromValue, fromValue, fromValue), setImmediately);
		}

		public static TweenerCore<Color, Color, Plugins.Options.ColorOptions> From(this TweenerCore<Color, Color, Plugins.Options.ColorOptions> t, float fromAlpha, bool setImmediately = true)
		{
			if (t == null)
			{
				return t;
			}
			Color from = t.getter();
			from.a = fromAlpha;
			return t.From(from, setImmediately);
		}

		public static Sequence Append(this Sequence s, Tween t) => s?.Insert(s.duration, t, null);

		public static Sequence Join(this Sequence s, Tween t) => s?.Insert(s.lastInsert, t, null);

		public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s?.Insert(atPosition, t, null);

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (s != null)
			{
				s.duration += interval;
			}
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s?.Insert(s.duration, null, callback);

		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s?.Insert(atPosition, null, callback);
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active)
			{
				return;
			}
			if (complete)
			{
				t.Complete();
			}
			t.DoKill();
		}

		public static void Complete(this Tween t)
		{
			if (t != null && t.active && t.loops >= 0)
			{
				t.elapsedDelay = t.delay;
				t.Render(t.FullDuration, true);
			}
		}

		public static void Play(this Tween t)
		{
			if (t != null)
			{
				t.isPlaying = true;
			}
		}

		public static void PlayForward(this Tween t)
		{
			if (t != null)
			{
				t.isBackwards = false;
				t.isPlaying = true;
			}
		}

		public static void PlayBackwards(this Tween t)
		{
			if (t != null)
			{
				t.isBackwards = true;
				t.isPlaying = true;
			}
		}

		public static void Flip(this Tween t)
		{
			if (t != null)
			{
				t.isBackwards = !t.isBackwards;
			}
		}

		public static void Rewind(this Tween t)
		{
			if (t != null && t.active)
			{
				t.elapsedDelay = 0;
				t.Render(0, false);
				t.isPlaying = false;
			}
		}

		public static void Goto(this Tween t, float to, bool andPlay = false)
		{
			if (t != null && t.active)
			{
				t.elapsedDelay = t.delay;
				t.Render(to, false);
				t.isPlaying = andPlay;
			}
		}

		public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.FullDuration : t.duration;
	}
}
