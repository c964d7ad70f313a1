using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class SoundFieldFileLoader : MonoBehaviour
	{
		public RectTransform rect;
		public InputField filename;
		public Button labelButton;
		public Button settingsButton;
		public Button browseButton;

		public void ShowLabel(bool show)
		{
			throw new NotImplementedException("gap");
		}

		public void HideLabelButton(bool hide)
		{
			throw new NotImplementedException("gap");
		}

		public void SetTextFromSoundType(GameSoundType soundType)
		{
			throw new NotImplementedException("gap");
		}
	}
}
