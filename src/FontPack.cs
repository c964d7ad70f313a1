/*
 * A font settings asset linking pixel, vector and flash variants plus a TextMeshPro font asset.
 */
using TMPro;
using UnityEngine;

public class FontPack : ScriptableObject
{
	public Font font;
	public bool usePixelFont;
	public FontPack pixelFont;
	public FontPack vectorFont;
	public FontPack flashFont;
	public TMP_FontAsset vectorFontAsset;
}
