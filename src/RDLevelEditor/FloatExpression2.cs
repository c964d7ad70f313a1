/*
 * Pair of float expressions for x and y. Unbox evaluates both against a level, and UnboxToFloat2
 * turns a side with no value into 0 marked unused.
 */
using System;

namespace RDLevelEditor
{
	public struct FloatExpression2
	{
		public FloatExpression x;
		public FloatExpression y;

		public FloatExpression2(float x, float y)
		{
			this.x = new FloatExpression(x);
			this.y = new FloatExpression(y);
		}

		public (float?, float?) Unbox(LevelBase level) => (x.Unbox(level), y.Unbox(level));

		public Float2 UnboxToFloat2(LevelBase level)
		{
			var (ux, uy) = Unbox(level);
			return new Float2 { x = ux ?? 0f, y = uy ?? 0f, xUsed = ux.HasValue, yUsed = uy.HasValue };
		}

		/// <summary>
		/// Numbers are scaled; an expression, or an unused coordinate, stays as it is.
		/// </summary>
		public static FloatExpression2 operator *(FloatExpression2 a, float b) => new FloatExpression2 { x = Scale(a.x, b), y = Scale(a.y, b) };

		/// <summary>
		/// Division multiplies by the reciprocal, so 4 divided by 2 becomes 2.
		/// </summary>
		public static FloatExpression2 operator /(FloatExpression2 a, float b) => a * (1f / b);

		/// <summary>
		/// Only text that parses as an invariant number is scaled and rewritten in invariant form;
		/// anything else, such as an expression, is kept as written.
		/// </summary>
		static FloatExpression Scale(FloatExpression e, float factor) => float.TryParse(e.exp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value) ? new FloatExpression(value * factor) : e;

		public static explicit operator bool(FloatExpression2 e) => (bool)e.x || (bool)e.y;
	}
}
