/*
 * Scrolls a transform left by an offset that grows scrollSpeed units each second, and toggles a
 * night object.
 */
using UnityEngine;

public class RDRollerDisco : MonoBehaviour
{
	public float scrollSpeed;

	public float xOffset;

	public Transform scroller;

	public GameObject night;

	public void SetNightMode(bool night)
	{
		this.night.SetActive(night);
	}

	public void UpdatePosition()
	{
		scroller.LocalMoveX(-xOffset);
	}

	private void Update()
	{
		xOffset += scrollSpeed * Time.deltaTime;
		UpdatePosition();
	}
}
