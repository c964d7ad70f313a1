/*
 * Tints the clock by setting the colour of every tk2dSprite among its children.
 */
using UnityEngine;

public class WallClock : MonoBehaviour
{
	public void Tint(Color color)
	{
		// GetComponentsInChildren leaves out inactive children by default, so those are not
		// tinted.
		foreach (tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>())
		{
			sprite.color = color;
		}
	}
}
