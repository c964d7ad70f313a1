/*
 * Keeps one arm skin's drawing, three colors and palm lightness, all stored under keys that start
 * with fileName. Load reads the PNG from the data folder and reads the colors from general prefs.
 * Save writes everything back, then flushes every store.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class ArmSkin
{
	public string fileName;
	public Texture2D drawing;
	public Color sleeveColor;
	public Color skinColor;
	public Color nailsColor;
	public float palmLightness;

	/// <summary>
	/// Two skins with the same fileName would share this PNG and every pref key.
	/// </summary>
	string DrawingPath => Path.Combine(Persistence.DataPath, fileName + ".png");

	public void Load()
	{
		drawing = null;
		if (File.Exists(DrawingPath))
		{
			// The 2x2 size is only a starting size; LoadImage resizes the texture to match the
			// decoded image.
			drawing = new Texture2D(2, 2);
			drawing.LoadImage(File.ReadAllBytes(DrawingPath));
		}
		RDConstants gc = RDConstants.data;
		sleeveColor = LoadColor("SleeveColor", gc.sleeveColors);
		skinColor = LoadColor("SkinColor", gc.skinColors);
		nailsColor = LoadColor("NailsColor", gc.nailColors);
		palmLightness = Persistence.generalPrefs.Get(fileName + "PalmLightness", 1f);
	}

	public void Save(Texture2D drawing, Color sleeveColor, Color skinColor, Color nailsColor, float palmLightness)
	{
		this.drawing = drawing;
		this.sleeveColor = sleeveColor;
		this.skinColor = skinColor;
		this.nailsColor = nailsColor;
		this.palmLightness = palmLightness;
		// drawing must be non-null here, since EncodeToPNG is called on it before any pref is
		// written.
		File.WriteAllBytes(DrawingPath, drawing.EncodeToPNG());
		Persistence.generalPrefs.Set(fileName + "SleeveColor", sleeveColor.ToHex());
		Persistence.generalPrefs.Set(fileName + "SkinColor", skinColor.ToHex());
		Persistence.generalPrefs.Set(fileName + "NailsColor", nailsColor.ToHex());
		Persistence.generalPrefs.Set(fileName + "PalmLightness", palmLightness);
		Persistence.SaveAll();
	}

	Color LoadColor(string key, Color[] palette)
	{
		string hex = Persistence.generalPrefs.Get(fileName + key, "");
		// An empty stored string means no color was saved, so the palette's first entry is used,
		// or a zeroed Color if the palette is empty.
		return hex != "" ? hex.HexToColor() : palette.FirstOrDefault();
	}
}
