using System;
using UnityEngine;

public class RequiredControllerTablet : MonoBehaviour
{
	public void Show(float speed, float delay, bool highlight)
	{
		throw new NotImplementedException("gap");
	}

	public void Hide(float speed)
	{
		throw new NotImplementedException("gap");
	}

	public void HighlightRequiredController()
	{
		throw new NotImplementedException("gap");
	}
}
