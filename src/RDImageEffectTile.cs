using System;
using UnityEngine;

public class RDImageEffectTile : MonoBehaviour
{
	public float tileX = 1f;
	public float tileY = 1f;
	public float offsetX;
	public float offsetY;
	public float zoom = 1f;

	public void UpdateState()
	{
		throw new NotImplementedException("gap");
	}
}
