/*
 * Holds a room's background and foreground tk2d sprites for other code to set.
 */
using UnityEngine;

public class RDRecordsRoom : MonoBehaviour
{
	public tk2dSprite background;

	public tk2dSprite foreground;
}
