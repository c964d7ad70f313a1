/*
 * Holds a wave manager and wave size multipliers. PlaySkipshotAnimation only logs the parent row
 * entity's name and the duration, formatted with the invariant culture.
 */
using System;
using UnityEngine;

public class OneshotRowController : MonoBehaviour
{
	public OneshotWaveManager waveManager;
	public float waveHeightMultiplier = 1f;
	public float waveWidthMultiplier = 1f;

	public void PlaySkipshotAnimation(float duration)
	{
		Debug.Log(FormattableString.Invariant($"Skipshot on {GetComponentInParent<RowEntity>().name} for {duration:0.###} s"));
	}
}
