using System;
using UnityEngine;

public class OneshotSpotlights : MonoBehaviour
{
	public void Show(int index, bool fromTop = false)
	{
		throw new NotImplementedException("gap");
	}

	public void Hide(bool fromTop = false)
	{
		throw new NotImplementedException("gap");
	}

	public void Flash(bool fromTop)
	{
		throw new NotImplementedException("gap");
	}

	public void Layout(int windowIndex)
	{
		throw new NotImplementedException("gap");
	}
}
