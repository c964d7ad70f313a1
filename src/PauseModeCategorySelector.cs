using System;
using UnityEngine;

public class PauseModeCategorySelector : MonoBehaviour
{
	public RectTransform layoutRect;

	public void Initialize(float width, float height, PauseMenuMode mode)
	{
		throw new NotImplementedException("gap");
	}

	public void UpdateSelector()
	{
		throw new NotImplementedException("gap");
	}
}
