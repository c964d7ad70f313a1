/*
 * Holds a single hue value for other code to read.
 */
using UnityEngine;

public class RDHueShift : MonoBehaviour
{
	public float Hue;
}
