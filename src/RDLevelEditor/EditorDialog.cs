/*
 * The dialog starts hidden. Show rebuilds the buttons for the given options each time and then
 * reveals the dialog; Hide hides it and then runs an optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// A message with one button to an option; clicking a button passes its index to the caller.
	/// </summary>
	public class EditorDialog : MonoBehaviour
	{
		public Text text;
		public Transform buttonsContainer;

		void Awake()
		{
			gameObject.SetActive(false);
		}

		public void Show(string message, string[] options, Action<int> onSelect)
		{
			// Buttons from an earlier Show are destroyed first, so options never pile up across
			// calls.
			foreach (Transform old in buttonsContainer)
			{
				Destroy(old.gameObject);
			}
			text.text = message;
			for (int i = 0; i < options.Length; i++)
			{
				// A per-iteration copy, so each button passes its own index rather than the loop's
				// final value.
				int option = i;
				var buttonObject = new GameObject("option" + i, typeof(RectTransform), typeof(Image), typeof(Button));
				buttonObject.transform.SetParent(buttonsContainer, false);
				var label = new GameObject("text", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
				label.transform.SetParent(buttonObject.transform, false);
				label.text = options[i];
				// Clicking does not hide the dialog; onSelect has to call Hide if the dialog
				// should close.
				buttonObject.GetComponent<Button>().onClick.AddListener(() => onSelect(option));
			}
			gameObject.SetActive(true);
		}

		public void Hide(Action onHidden = null)
		{
			gameObject.SetActive(false);
			onHidden?.Invoke();
		}
	}
}
