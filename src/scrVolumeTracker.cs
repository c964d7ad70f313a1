using System;
using UnityEngine;

public class scrVolumeTracker : MonoBehaviour
{
	public delegate void RDSetter<T>(T value);

	public bool isActive = true;

	public static scrVolumeTracker Add(RDSetter<float> setter, float volMin, float volMax)
	{
		throw new NotImplementedException("gap");
	}

	public static scrVolumeTracker CreateAlphaTracker(Func<Color> getVolume, RDSetter<Color> setVolume, float volMin, float volMax, float startingAlpha)
	{
		throw new NotImplementedException("gap");
	}

	public void Delete(float fadeDuration = 0f)
	{
		throw new NotImplementedException("gap");
	}
}
