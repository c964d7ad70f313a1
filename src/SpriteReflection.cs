using RDLevelEditor;
using UnityEngine;

/// <summary>
/// A copy of a sprite, flipped upside down about the height its source had when the reflection was made (or last asked
/// to update it), that follows the source's position, scale and frame.
/// </summary>
public class SpriteReflection : MonoBehaviour
{
	public bool updateOriginY;
	private CustomAnimation source;
	private Renderer renderer;
	private float originY;

	public void SetSprite(CustomAnimation customAnimation, bool effect, CustomSprite customSprite, int id)
	{
		source = customAnimation;
		renderer = gameObject.GetOrAddComponent<MeshRenderer>();
		updateOriginY = true;
	}

	private void LateUpdate()
	{
		Transform from = source.transform;
		if (updateOriginY)
		{
			originY = from.localPosition.y;
			updateOriginY = false;
		}
		transform.localPosition = new Vector3(from.localPosition.x, 2f * originY - from.localPosition.y, from.localPosition.z);
		transform.localScale = new Vector3(from.localScale.x, -from.localScale.y, from.localScale.z);
		Material material = source.GetComponent<Renderer>().sharedMaterial;
		if (material != null)
		{
			renderer.material.mainTexture = material.mainTexture;
			renderer.material.mainTextureScale = material.mainTextureScale;
			renderer.material.mainTextureOffset = material.mainTextureOffset;
		}
	}
}
