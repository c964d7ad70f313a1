// Stand-in for UnityEngine.Mathf and UnityEngine.Random: float maths and a seeded random source.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) => MathF.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Min(params float[] v) => v.Length == 0 ? 0f : System.Linq.Enumerable.Min(v);
		public static int Min(params int[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Min(v);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Max(params float[] v) => v.Length == 0 ? 0f : System.Linq.Enumerable.Max(v);
		public static int Max(params int[] v) => v.Length == 0 ? 0 : System.Linq.Enumerable.Max(v);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
		public static float Floor(float f) => MathF.Floor(f);
		public static float Round(float f) => MathF.Round(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Tan(float f) => MathF.Tan(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
	}

	public static class Random
	{
		/// <summary>
		/// Always seeded with 0, also by Reset, so each run repeats one sequence; Unity's starting
		/// seed varies between runs.
		/// </summary>
		static System.Random rng = new System.Random(0);

		internal static void Reset() => rng = new System.Random(0);
		public static float value => (float)rng.NextDouble();
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, though Unity's float Range includes
		/// it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
