/*
 * Colour extensions: replace alpha, test darkness by weighted luma below 0.5, and convert to
 * ColorOrPalette.
 */
using UnityEngine;

public static class RXColorExtensions
{
	public static Color WithAlpha(this Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	public static bool ColorIsDark(this Color color)
	{
		return 0.299f * color.r + 0.587f * color.g + 0.114f * color.b < 0.5f;
	}

	public static RDLevelEditor.ColorOrPalette ToCP(this Color color)
	{
		return color;
	}
}
