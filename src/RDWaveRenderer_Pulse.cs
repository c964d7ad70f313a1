/*
 * A wave renderer subclass that holds a material and a visibility flag.
 */
using UnityEngine;

public class RDWaveRenderer_Pulse : RDWaveRenderer
{
	public Material material;

	public bool visible;
}
