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

		public float? Unbox(LevelBase level)
		{
			throw new NotImplementedException("gap");
		}

		public static explicit operator bool(FloatExpression e) => !string.IsNullOrEmpty(e.exp);
	}
}
