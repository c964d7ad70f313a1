using UnityEngine;

public class PauseModeCategorySelector : MonoBehaviour
{
	public RectTransform layoutRect;

	PauseMenuMode mode;

	public void Initialize(float width, float height, PauseMenuMode mode)
	{
		this.mode = mode;
		((RectTransform)transform).sizeDelta = new Vector2(width, height);
		layoutRect.sizeDelta = new Vector2(width, height);
	}

	// The icon of the category on screen is drawn full size, the others smaller.
	public void UpdateSelector()
	{
		for (int i = 0; i < mode.categories.Count; i++)
		{
			mode.categories[i].icon.transform.localScale = Vector3.one * (i == mode.currentCategoryIndex ? 1f : 0.75f);
		}
	}
}
