/*
 * Sets the heights of an icon's bars to picture a room transition type. The first Show records
 * each bar's original height, and later calls use those heights as the pattern to reorder, hold or
 * scale.
 */
using RDLevelEditor;
using UnityEngine;

public class RoomTransitionIcon : MonoBehaviour
{
	float[] sizes;
	bool setup = false;
	public RectTransform[] bars;

	/// <summary>
	/// The first bar's original height is the baseline, and the last bar's is the full size.
	/// </summary>
	float minSize => sizes[0];
	float maxSize => sizes[sizes.Length - 1];

	void Setup()
	{
		sizes = new float[bars.Length];
		int index = 0;
		foreach (RectTransform bar in bars)
		{
			sizes[index] = bar.sizeDelta.y;
			index++;
		}
		setup = true;
	}

	public void Show(RoomTransitionType transitionType, float scale = 1)
	{
		if (!setup) Setup();
		this.gameObject.SetActive(true);

		float[] targetSizes = new float[sizes.Length];

		for (int i = 0; i < targetSizes.Length; i++)
		{
			float targetSize = 0;
			switch (transitionType)
			{
				case RoomTransitionType.Show:
					targetSize = sizes[i];
					break;
				case RoomTransitionType.Hide:
					// Hide uses the original heights in reverse bar order.
					targetSize = sizes[targetSizes.Length - i - 1];
					break;
				case RoomTransitionType.KeepVisible:
					targetSize = maxSize;
					break;
				case RoomTransitionType.KeepHidden:
					targetSize = minSize;
					break;
			}
			targetSize = (targetSize - minSize); // remove baseline so that animation still works if room icon has been modified
			// Only the part above the baseline is scaled. For heights 2,4,6 with scale 0.5, Show
			// gives 2,3,4.
			targetSize = minSize + targetSize * scale;
			
			targetSizes[i] = targetSize;
		}

		int index = 0;
		foreach (RectTransform bar in bars)
		{
			bar.sizeDelta = bar.sizeDelta.WithY(targetSizes[index]);
			index++;
		}
	}
}
