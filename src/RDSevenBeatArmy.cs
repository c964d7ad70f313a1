/*
 * Holds tuning values and a curve, and shows or hides its GameObject through EnableEffect.
 */
using UnityEngine;

public class RDSevenBeatArmy : MonoBehaviour
{
	public bool beatSynced;

	public float borderOffset;

	public float factor;

	public float speed;

	public AnimationCurve curve;

	public void EnableEffect(bool enable)
	{
		gameObject.SetActive(enable);
	}
}
