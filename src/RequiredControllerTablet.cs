/*
 * Show activates the object and sets highlighted, Hide deactivates it, and
 * HighlightRequiredController only sets the flag.
 */
using UnityEngine;

public class RequiredControllerTablet : MonoBehaviour
{
	public bool highlighted;

	public void Show(float speed, float delay, bool highlight)
	{
		gameObject.SetActive(true);
		highlighted = highlight;
	}

	public void Hide(float speed)
	{
		gameObject.SetActive(false);
	}

	public void HighlightRequiredController()
	{
		highlighted = true;
	}
}
