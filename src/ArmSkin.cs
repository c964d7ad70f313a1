using System;
using UnityEngine;

[Serializable]
public class ArmSkin
{
	public Texture2D drawing;
	public Color sleeveColor;
	public Color skinColor;
	public Color nailsColor;
	public float palmLightness;

	public void Load()
	{
		throw new NotImplementedException("gap");
	}

	public void Save(Texture2D drawing, Color sleeveColor, Color skinColor, Color nailsColor, float palmLightness)
	{
		throw new NotImplementedException("gap");
	}
}
