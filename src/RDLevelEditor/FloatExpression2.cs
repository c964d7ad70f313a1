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

		public static FloatExpression2 operator *(FloatExpression2 a, float b)
		{
			throw new NotImplementedException("gap");
		}

		public static FloatExpression2 operator /(FloatExpression2 a, float b)
		{
			throw new NotImplementedException("gap");
		}

		public static explicit operator bool(FloatExpression2 e) => (bool)e.x || (bool)e.y;
	}
}
