/*
 * Checks that CoroutineWithData keeps the value its coroutine yielded last.
 * scnCoroutineWithDataTest wraps Count on Start, and the test steps frames while reading result
 * and steps.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class scnCoroutineWithDataTest : MonoBehaviour
	{
		public CoroutineWithData data;
		public int steps;

		void Start()
		{
			data = new CoroutineWithData(this, Count());
		}

		IEnumerator Count()
		{
			steps++;
			yield return 1;
			steps++;
			yield return new WaitForSeconds(0.5f);
			steps++;
			yield return "done";
		}
	}

	public class CoroutineWithDataTests
	{
		[Fact]
		public void KeepsTheLastYieldedValue()
		{
			EngineWorld.Reset();
			EngineWorld.LoadScene("scnCoroutineWithDataTest");
			EngineWorld.Step();
			var scene = Object.FindObjectOfType<scnCoroutineWithDataTest>();
			Assert.Equal(1, scene.data.result);
			EngineWorld.Step();
			Assert.IsType<WaitForSeconds>(scene.data.result);
			EngineWorld.RunFor(0.25f);
			Assert.Equal(2, scene.steps);
			// The earlier 0.25 s fell short of the half-second wait; 0.75 s in total passes it, so
			// the third step runs and "done" is yielded.
			EngineWorld.RunFor(0.5f);
			Assert.Equal(3, scene.steps);
			Assert.Equal("done", scene.data.result);
		}
	}
}
