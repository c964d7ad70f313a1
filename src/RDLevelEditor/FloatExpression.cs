/*
 * A float kept as text that holds either a plain number or an expression.
 */
using System;
using System.Globalization;

namespace RDLevelEditor
{
	public struct FloatExpression
	{
		public string exp;

		public FloatExpression(float value)
		{
			exp = value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Null or empty text gives null. Text that parses as an invariant number, such as 1.5, is
		/// returned directly. Anything else is evaluated by the level with its variables and
		/// converted to float.
		/// </summary>
		public float? Unbox(LevelBase level)
		{
			if (string.IsNullOrEmpty(exp))
			{
				return null;
			}
			if (float.TryParse(exp, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
			{
				return value;
			}
			return Convert.ToSingle(level.EvalStringWithVariables(exp), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True whenever any text is set, even text that is not a number.
		/// </summary>
		public static explicit operator bool(FloatExpression e) => !string.IsNullOrEmpty(e.exp);

		public override string ToString() => exp;
	}
}
