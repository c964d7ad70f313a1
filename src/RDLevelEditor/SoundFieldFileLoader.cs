using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// A sound's file field; in a group, its label button names the member and shows whether it is used.
	/// </summary>
	public class SoundFieldFileLoader : MonoBehaviour
	{
		public RectTransform rect;
		public InputField filename;
		public Button labelButton;
		public Button settingsButton;
		public Button browseButton;
		public Text label;

		public void ShowLabel(bool show)
		{
			filename.gameObject.SetActive(show);
			settingsButton.gameObject.SetActive(show);
			browseButton.gameObject.SetActive(show);
		}

		public void HideLabelButton(bool hide)
		{
			labelButton.gameObject.SetActive(!hide);
		}

		public void SetTextFromSoundType(GameSoundType soundType)
		{
			label.text = RDString.Get("enum.GameSoundType." + soundType);
		}
	}
}
