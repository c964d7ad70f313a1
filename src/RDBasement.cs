/*
 * Environment variant that only keeps references to two scene objects.
 */
using UnityEngine;

public class RDBasement : RDEnvironment
{
	public GameObject paige;
	public GameObject typingIan;
}
