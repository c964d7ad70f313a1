// Stand-in for DG.Tweening (DOTween): tween, tweener and sequence types that move values over the simulated clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Drives tweens from the time each update adds. Tween.Update first spends any delay, then
	/// Render clamps the target time to the full duration, splits it into a completed-loop count
	/// and an in-loop position, mirrors odd Yoyo loops and calls Apply, firing the start, update,
	/// step and complete callbacks along the way. Sequences keep their children out of the global
	/// list, render each child at its offset, and call inserted callbacks whose time was crossed
	/// since the last render. TweenerCore reads its start value on the first render unless From has
	/// set one.
	/// </summary>
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
	}

	public abstract class Tween
	{
		public float timeScale = 1;
		public object id;
		public object target;
		public TweenCallback onComplete, onUpdate, onStart, onStepComplete, onRewind;
		public float position;
		internal float duration, delay, elapsedDelay;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease easeType = DOTween.defaultEaseType;
		internal float easeOvershootOrAmplitude = 1.70158f, easePeriod;
		internal AnimationCurve easeCurve;
		internal EaseFunction customEase;
		internal bool isIndependentUpdate, isPlaying = true, isBackwards, active = true, startupDone, playedOnce, isComplete;
		internal Sequence sequenceParent;

		public float fullPosition
		{
			get => (position >= duration && completedLoops > 0 ? completedLoops - 1 : completedLoops) * duration + position;
			set => this.Goto(value, isPlaying);
		}

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		internal virtual void Startup()
		{
		}

		internal abstract void Apply(float time, bool withCallbacks);

		internal void Update(float dt)
		{
			if (!active || !isPlaying)
			{
				return;
			}
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay)
				{
					return;
				}
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			Render(fullPosition + (isBackwards ? -dt : dt), true);
		}

		internal void Render(float to, bool withCallbacks)
		{
			if (!active)
			{
				return;
			}
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			if (!playedOnce && withCallbacks)
			{
				playedOnce = true;
				onStart?.Invoke();
			}
			float total = FullDuration;
			to = Math.Clamp(to, 0, total);
			int prevLoops = completedLoops;
			if (duration <= 0)
			{
				completedLoops = loops < 0 ? 1 : loops;
				position = 0;
				Apply(0, withCallbacks);
			}
			else
			{
				completedLoops = to >= total ? loops : (int)(to / duration);
				int loop = to >= total ? loops - 1 : completedLoops;
				position = to >= total ? duration : to - completedLoops * duration;
				float local = to - loop * duration;
				Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local, withCallbacks);
			}
			if (!withCallbacks)
			{
				isComplete = to >= total;
				return;
			}
			onUpdate?.Invoke();
			if (completedLoops != prevLoops && !isBackwards)
			{
				onStepComplete?.Invoke();
			}
			if (to >= total && !isBackwards && !isComplete)
			{
				isComplete = true;
				isPlaying = false;
				onComplete?.Invoke();
				if (sequenceParent == null)
				{
					DoKill();
				}
			}
			else if (to <= 0 && isBackwards)
			{
				isPlaying = false;
				onRewind?.Invoke();
			}
		}

		internal void DoKill()
		{
			if (!active)
			{
				return;
			}
			active = false;
			isPlaying = false;
			DOTween.tweens.Remove(this);
		}

		internal float Eased(float time)
		{
			if (customEase != null)
			{
				return customEase(time, duration, easeOvershootOrAmplitude, easePeriod);
			}
			if (easeCurve != null)
			{
				Keyframe[] keys = easeCurve.keys;
				return easeCurve.Evaluate((duration > 0 ? time / duration : 1) * (keys.Length > 0 ? keys[keys.Length - 1].time : 1));
			}
			return EaseManager.Evaluate(easeType, time, duration, easeOvershootOrAmplitude, easePeriod);
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public sealed class Sequence : Tween
	{
		internal readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
		internal float lastInsert;
		float lastTime = -1;

		public Sequence()
		{
			easeType = Ease.Linear;
		}

		internal Sequence Insert(float at, Tween t, TweenCallback callback)
		{
			if (t != null)
			{
				DOTween.tweens.Remove(t);
				t.sequenceParent = this;
				at += t.delay;
				t.delay = 0;
				// An infinite-loop child reserves one loop's length here; DOTween also sets such a
				// child's loops to one, which this stub leaves at -1.
				duration = Math.Max(duration, at + (t.loops < 0 ? t.duration : t.FullDuration));
			}
			duration = Math.Max(duration, at);
			lastInsert = at;
			items.Add((at, t, callback));
			return this;
		}

		internal override void Apply(float time, bool withCallbacks)
		{
			if (time < lastTime)
			{
				lastTime = -1;
				foreach (var item in items)
				{
					if (item.tween != null && item.tween.startupDone)
					{
						item.tween.isComplete = false;
						item.tween.Render(0, false);
					}
				}
			}
			foreach (var (at, t, callback) in items)
			{
				if (callback != null)
				{
					if (withCallbacks && at > lastTime && at <= time)
					{
						callback();
					}
				}
				else if (t.active && time >= at && (!t.isComplete || lastTime < at))
				{
					if (t.isComplete)
					{
						t.isComplete = false;
					}
					t.Render(time - at, withCallbacks);
				}
			}
			lastTime = time;
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		public T2 startValue, endValue;
		public TPlugOptions plugOptions;
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;
		internal Func<T1, T2> read;
		internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> plug;
		internal bool hasFrom;

		internal override void Startup()
		{
			if (!hasFrom)
			{
				startValue = read(getter());
			}
		}

		internal override void Apply(float time, bool withCallbacks)
		{
			setter(plug(this, duration > 0 ? Eased(time) : 1));
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
	public struct VectorOptions { }
	public struct ColorOptions { }
	public struct QuaternionOptions { }
	public struct Vector3ArrayOptions { }
	public struct NoOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	public class Path
	{
	}
}
