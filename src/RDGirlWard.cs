/*
 * Keeps a reference to one window object in the scene, nothing more.
 */
using UnityEngine;

public class RDGirlWard : MonoBehaviour
{
	public GameObject windowBoy;
}
