/*
 * A serializable float interval; RandomValue returns a Unity random float between min and max
 * inclusive.
 */
using System;

[Serializable]
public struct Range
{
	public float min;
	public float max;

	public Range(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float RandomValue()
	{
		return UnityEngine.Random.Range(min, max);
	}
}
