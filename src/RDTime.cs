/*
 * Static speed factor, pause flag, and Unity's current frame count.
 */
using UnityEngine;

public static class RDTime
{
	public static float speed = 1f;

	public static bool fakePauseEverything;

	public static int currentFrame => Time.frameCount;
}
