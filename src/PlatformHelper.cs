using System;
using UnityEngine;

public class PlatformHelper
{
	public static PlatformHelper instance;

	public UnityPlayerWindow playerWindow;
	public float scalingFactor = 1f;

	public Vector2Int WindowDanceResolution => throw new NotImplementedException("gap");
}
