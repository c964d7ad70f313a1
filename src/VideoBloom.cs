/*
 * Holds bloom settings as serialized fields with no behaviour of its own: threshold, master
 * amount, kernel sizes, quality and tint.
 */
using UnityEngine;

public class VideoBloom : MonoBehaviour
{
	public enum BlendingMode
	{
	}

	public BlendingMode BlendMode;

	public bool HighQuality = true;

	public float Threshold;

	public float MasterAmount;

	public float KernelSize;

	public float MediumKernelScale;

	public float LargeKernelScale;

	public Color Tint = Color.white;
}
