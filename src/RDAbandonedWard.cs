/*
 * Scene controls that show or hide the opened-door and opened-elevator objects by switching them
 * active.
 */
using UnityEngine;

public class RDAbandonedWard : MonoBehaviour
{
	public GameObject doorOpened;

	public GameObject elevatorOpened;

	public void SetDoorOpened(bool open)
	{
		doorOpened.SetActive(open);
	}

	public void SetElevatorOpened(bool open)
	{
		elevatorOpened.SetActive(open);
	}
}
