using System;
using UnityEngine;

public class SparklineBalloons : MonoBehaviour
{
	public void PopBalloons(float percentage)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSpawnDelay(float delay)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSortingOrder(int layer, int order)
	{
		throw new NotImplementedException("gap");
	}

	public void Clear()
	{
		throw new NotImplementedException("gap");
	}

	public void SetStutterPoint()
	{
		throw new NotImplementedException("gap");
	}

	public void Stutter()
	{
		throw new NotImplementedException("gap");
	}

	public void Resume()
	{
		throw new NotImplementedException("gap");
	}
}
