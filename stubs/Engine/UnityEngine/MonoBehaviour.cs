// Stand-in for UnityEngine.Behaviour, MonoBehaviour, Coroutine and the yield instructions; the world runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb) EngineWorld.Refresh(mb);
			}
		}

		public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineWorld.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineWorld.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return EngineWorld.StartCoroutine(this, (IEnumerator)EngineWorld.Unwrap(() => m.Invoke(this, args)), methodName);
		}

		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopCoroutine(IEnumerator routine) => EngineWorld.StopCoroutines(this, c => c.Runs(routine));
		public void StopCoroutine(string methodName) => EngineWorld.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => EngineWorld.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineWorld.Invoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineWorld.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineWorld.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => EngineWorld.CancelInvoke(this, methodName);
		public bool IsInvoking(string methodName) => EngineWorld.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitFor;
		internal int readyFrame;
		internal double readyTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			this.owner = owner;
			this.method = method;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) => stack.Contains(routine);
		internal void Stop() => done = true;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float seconds;
		double until = -1;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}

		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.realtimeSinceStartup + seconds;
				return Time.realtimeSinceStartup < until;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting => !predicate();
	}
}
