/*
 * Converts between hex strings and colours. HexToColor reads RRGGBB or RRGGBBAA after an optional
 * '#', with alpha defaulting to 255, and ToHex leaves alpha out when the colour is opaque.
 */
using System.Globalization;
using UnityEngine;

public static class RXUtils
{
	public static Color HexToColor(this string hex)
	{
		hex = hex.TrimStart('#');
		byte Channel(int i) => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
		return new Color32(Channel(0), Channel(1), Channel(2), hex.Length >= 8 ? Channel(3) : (byte)255);
	}

	public static string ToHex(this Color color)
	{
		Color32 c = color;
		return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + (c.a < 255 ? c.a.ToString("X2") : "");
	}
}
