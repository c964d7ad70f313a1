using System;
using UnityEngine;

public class TempresManager : MonoBehaviour
{
	public Bar[] bars;

	public float barSpacing;

	public Vector2 startSize;

	public float startScaleTime;

	public AnimationCurve startScaleEase;

	public Color defaultColor;

	public AnimationCurve changeColorEase;

	public scnIanDesktop ianDesktop;

	public bool enableInput;

	public bool freeplay;

	public bool initalized;

	public void PreInitializeBars()
	{
		throw new NotImplementedException("gap");
	}

	public void InitializeBars()
	{
		throw new NotImplementedException("gap");
	}

	public void Restart()
	{
		throw new NotImplementedException("gap");
	}

	public void Tap()
	{
		throw new NotImplementedException("gap");
	}
}
