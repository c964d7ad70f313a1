using System;
using UnityEngine;

public class Rankscreen : MonoBehaviour
{
	public int skippableTextRoom;

	public void SetSkippableLabelAnchor(TextAnchor anchor, Vector2? position = null)
	{
		throw new NotImplementedException("gap");
	}

	public void AdvanceGameover()
	{
		throw new NotImplementedException("gap");
	}

	public void ExitLevelAfterSeconds(float seconds)
	{
		throw new NotImplementedException("gap");
	}
}
