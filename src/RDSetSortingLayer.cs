/*
 * Every frame, copies the chosen sorting layer's enum name and order onto this object's Renderer.
 */
using UnityEngine;

public class RDSetSortingLayer : MonoBehaviour
{
	public RDSortingLayer sortingLayer;

	public int sortingOrder;

	public void Update()
	{
		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingLayerName = sortingLayer.ToString();
		renderer.sortingOrder = sortingOrder;
	}
}
