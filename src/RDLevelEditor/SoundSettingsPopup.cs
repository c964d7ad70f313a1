using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class SoundSettingsPopup : MonoBehaviour
	{
		public void Toggle(RectTransform button)
		{
			throw new NotImplementedException("gap");
		}

		public void ToggleOffset(bool show)
		{
			throw new NotImplementedException("gap");
		}
	}
}
