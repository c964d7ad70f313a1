/*
 * Holds per-platform window state behind a static instance. The window-dance resolution is the
 * monitor's current resolution.
 */
using UnityEngine;

public class PlatformHelper
{
	public static PlatformHelper instance;

	public UnityPlayerWindow playerWindow;
	public float scalingFactor = 1f;

	public Vector2Int WindowDanceResolution => new Vector2Int(Screen.currentResolution.width, Screen.currentResolution.height);
}
