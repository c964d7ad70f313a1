using System.Globalization;
using UnityEngine;

namespace RDLevelEditor
{
	public struct ColorOrPalette
	{
		public Color color;
		public int? palette;
		public float? alpha;

		/// <summary>
		/// A palette entry is read from the palette of the level last loaded.
		/// </summary>
		public Color ToColor(bool opaque = false)
		{
			var c = palette.HasValue ? RDLevelData.current.colorPalette[palette.Value].HexToColor() : color;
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

		/// <summary>
		/// The level-file form: "pal" and the palette index, or hex digits, eight when there is an alpha.
		/// </summary>
		public override string ToString()
		{
			if (palette.HasValue)
			{
				return "pal" + palette.Value;
			}
			Color32 c = color;
			string hex = c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2");
			if (alpha.HasValue || c.a < 255)
			{
				hex += ((byte)Mathf.RoundToInt(Mathf.Clamp01(alpha ?? color.a) * 255f)).ToString("x2");
			}
			return hex;
		}

		public static ColorOrPalette FromString(string text)
		{
			if (text.StartsWith("pal"))
			{
				return new ColorOrPalette { palette = int.Parse(text.Substring(3), CultureInfo.InvariantCulture) };
			}
			string digits = text.TrimStart('#');
			var result = new ColorOrPalette { color = RDEditorUtils.DecodeColor(digits, true).HexToColor() };
			if (digits.Length == 8)
			{
				result.alpha = result.color.a;
			}
			return result;
		}

		public static implicit operator ColorOrPalette(Color c) => new ColorOrPalette { color = c };
	}
}
