using System;
using UnityEngine;

public class BpmAnimationManager : MonoBehaviour
{
	public void SetBpm(float bpm, float delay)
	{
		throw new NotImplementedException("gap");
	}
}
