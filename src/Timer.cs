/*
 * Runs a callback after a delay as a DOTween delayed call, optionally ignoring the time scale.
 */
using DG.Tweening;

public static class Timer
{
	public static void Add(TweenCallback callback, float delay, bool ignoreTimeScale = false)
	{
		DOVirtual.DelayedCall(delay, callback, ignoreTimeScale);
	}
}
