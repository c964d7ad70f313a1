/*
 * Holds tiling, offset and zoom for an image effect. UpdateState enables the component only when a
 * value differs from neutral, which is tile 1, offset 0 and zoom 1.
 */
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
		enabled = tileX != 1f || tileY != 1f || offsetX != 0f || offsetY != 0f || zoom != 1f;
	}
}
