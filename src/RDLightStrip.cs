/*
 * Activates the strip at world x and sets its bars' local x: the right bar half a slice right of
 * centre, the left bar half a slice plus 400 to the left.
 */
using UnityEngine;

public class RDLightStrip : MonoBehaviour {
	public GameObject LeftBar;
	public GameObject RightBar;

	public void Show(float x, float sliceWidth=24f) {
		gameObject.SetActive(true);
		RDUtils.MoveX(transform, x);
		RDUtils.LocalMoveX(LeftBar.transform, -400 - sliceWidth*0.5f);
		RDUtils.LocalMoveX(RightBar.transform, sliceWidth*0.5f);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
