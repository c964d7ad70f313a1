// Stand-in for UnityEngine.Time: a simulated clock that the world advances by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double clock, unscaledClock, levelStart;
		static float scale = 1f;

		public static float time => (float)clock;
		public static float unscaledTime => (float)unscaledClock;
		/// <summary>
		/// This is the simulated clock, which advances by the fixed step, whereas Unity's value
		/// follows real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledClock;
		public static float timeSinceLevelLoad => (float)(clock - levelStart);
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale
		{
			get => scale;
			set => scale = value < 0f ? 0f : value;
		}

		internal static void Reset()
		{
			clock = unscaledClock = levelStart = 0;
			scale = 1f;
			deltaTime = unscaledDeltaTime = EngineWorld.step;
			frameCount = 0;
		}
	}
}
