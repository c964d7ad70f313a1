/*
 * Two floats with a flag per coordinate saying whether that coordinate is set. The float
 * constructors set both flags, while default and empty leave both unset. Scaling keeps the flags,
 * and the value converts to true when either coordinate is set.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public struct Float2
	{
		public float x;
		public float y;
		public bool xUsed;
		public bool yUsed;

		public static Float2 empty => new Float2();
		public static Float2 zero => new Float2(0f, 0f);
		public static Float2 one => new Float2(1f, 1f);

		public Float2(float x, float y)
		{
			this.x = x;
			this.y = y;
			xUsed = true;
			yUsed = true;
		}

		public Float2(Vector2 v) : this(v.x, v.y)
		{
		}

		public Vector2 ToVector2() => new Vector2(x, y);

		/// <summary>
		/// Unset coordinates are scaled too but stay marked unset.
		/// </summary>
		public static Float2 operator *(Float2 a, float b) => new Float2 { x = a.x * b, y = a.y * b, xUsed = a.xUsed, yUsed = a.yUsed };
		public static Float2 operator /(Float2 a, float b) => new Float2 { x = a.x / b, y = a.y / b, xUsed = a.xUsed, yUsed = a.yUsed };

		public static implicit operator bool(Float2 f) => f.xUsed || f.yUsed;
	}
}
