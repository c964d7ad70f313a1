using System;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// The popup with a sound's settings, opened from a sound's button; its offset field shows only where the sound
	/// takes an offset.
	/// </summary>
	public class SoundSettingsPopup : MonoBehaviour
	{
		public GameObject offset;

		public void Toggle(RectTransform button)
		{
			gameObject.SetActive(!gameObject.activeSelf);
		}

		public void ToggleOffset(bool show)
		{
			offset.SetActive(show);
		}
	}
}
