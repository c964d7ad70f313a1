using UnityEngine;

public class RealWindowChoreographer : WindowChoreographer
{
	public static float WindowedSwitchTime = 0.5f;

	// The operating system's windows move on the monitor.
	public override Vector2Int DanceArea => PlatformHelper.instance.WindowDanceResolution;
}
