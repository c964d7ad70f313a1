/*
 * Windows variant that creates one player window when constructed and shares it with
 * WindowChoreographer. It reports the screen's current resolution as the monitor resolution.
 */
using System;
using UnityEngine;

public class PlatformHelperWindows : PlatformHelper
{
	public PlatformHelperWindows()
	{
		playerWindow = WindowChoreographer.playerWindow = new UnityPlayerWindow();
	}

	public Resolution GetCurrentMonitorResolution(IntPtr window)
	{
		return Screen.currentResolution;
	}
}
