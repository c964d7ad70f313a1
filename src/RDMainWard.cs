/*
 * Turns parts of a ward backdrop on or off: the night layer, the open office door, the vending
 * machine sprites, the TVs, and the closed ends versus a seamless extra piece. It also scrolls the
 * backdrop sideways. Each frame Update adds scrollSpeed × deltaTime to scrollOffsetX and places
 * the object at its first recorded x minus that offset.
 */
using UnityEngine;

public class RDMainWard : RDEnvironment
{
	public GameObject leftEnd;

	public GameObject rightEnd;

	public GameObject seamlessExtra;

	public GameObject sleepingPaige;

	public Transform objectsContainer;

	public tk2dSprite[] vendingMachineSprites;

	public GameObject night;

	public GameObject officeDoorOpened;

	public GameObject tvs;

	public float scrollSpeed;

	public float scrollOffsetX;

	public int scrollRoom;

	private float? startX;

	public void SetNightMode(bool night)
	{
		this.night.SetActive(night);
	}

	public void SetOfficeDoorOpened(bool open)
	{
		officeDoorOpened.SetActive(open);
	}

	public void ShowVendingMachine(bool show)
	{
		foreach (tk2dSprite sprite in vendingMachineSprites)
		{
			sprite.gameObject.SetActive(show);
		}
	}

	public void ToggleSeamless(bool seamless)
	{
		leftEnd.SetActive(!seamless);
		rightEnd.SetActive(!seamless);
		seamlessExtra.SetActive(seamless);
	}

	public void ToggleTVs(bool enabled)
	{
		tvs.SetActive(enabled);
	}

	private void Update()
	{
		scrollOffsetX += scrollSpeed * Time.deltaTime;
		// The resting x is recorded on the first frame with a nonzero offset; until then the
		// object is left alone. Example: a resting x of 10 and an offset of 2.5 put it at 7.5.
		if (scrollOffsetX == 0f && startX == null)
		{
			return;
		}
		startX ??= transform.localPosition.x;
		transform.LocalMoveX(startX.Value - scrollOffsetX);
	}
}
