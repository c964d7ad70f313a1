using System;
using UnityEngine;

public class DetonatorHeatwave : MonoBehaviour
{
	public bool dead = true;
	public float durationMultiplier = 1f;
	public float distortionMultiplier = 1f;
	public float sizeMultiplier = 1f;

	public void Explode()
	{
		throw new NotImplementedException("gap");
	}
}
