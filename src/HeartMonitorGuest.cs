/*
 * Shows a guest's localized type followed by the guest's name in the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartMonitorGuest : MonoBehaviour
{
	public Text label;

	public void Setup(GuestData guest)
	{
		label.text = RDString.Get("enum.GuestType." + guest.type) + " " + guest.name;
	}
}
