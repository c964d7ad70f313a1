using System;
using UnityEngine;

namespace RDLevelEditor
{
	public struct ColorOrPalette
	{
		public Color color;
		public int? palette;
		public float? alpha;

		public Color ToColor(bool opaque = false)
		{
			if (palette.HasValue)
			{
				throw new NotImplementedException("gap");
			}
			var c = color;
			if (alpha is float a)
			{
				c.a = a;
			}
			if (opaque)
			{
				c.a = 1f;
			}
			return c;
		}

		public ColorOrPalette WithAlpha(float a)
		{
			var result = this;
			result.alpha = a;
			return result;
		}

		public static implicit operator ColorOrPalette(Color c) => new ColorOrPalette { color = c };
	}
}
