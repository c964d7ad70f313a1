/*
 * Holds a pasted flag that Reset clears. Unity's editor also calls a public Reset when the
 * component is added.
 */
using UnityEngine;

public class scrPasteToRenderTex : MonoBehaviour
{
	public bool pasted;

	public void Reset()
	{
		pasted = false;
	}
}
