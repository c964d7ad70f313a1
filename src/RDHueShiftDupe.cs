/*
 * Holds a single hue value for other code to read.
 */
using UnityEngine;

public class RDHueShiftDupe : MonoBehaviour
{
	public float Hue;
}
