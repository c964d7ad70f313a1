using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// Shows the picked character; its popup lists the available characters (with New and None where included) as
	/// buttons, and a pick ends the edit.
	/// </summary>
	public class CharacterPicker : MonoBehaviour
	{
		public Character[] availableCharacters;
		public Character character;
		public string customCharacter;
		public string expression;
		public bool portraitPicker;
		public bool returnsExpression;
		public bool includesCustomChars;
		public bool includesNew;
		public bool includesNone;
		public bool emptyIsIgnore;
		public GameObject textInput;
		public Text label;
		public Action<Character, string, string> onEndEdit;
		GameObject popup;

		public void SetCharacter(Character character, string customCharacter = null)
		{
			this.character = character;
			this.customCharacter = customCharacter;
			label.text = character == Character.Custom && !string.IsNullOrEmpty(customCharacter) ? customCharacter : RDString.Get("enum.Character." + character);
		}

		public void SetExpression(string expression)
		{
			this.expression = expression;
			label.text = expression;
		}

		public void SetCustomExpression(string expression, string fallback)
		{
			SetExpression(string.IsNullOrEmpty(expression) ? fallback : expression);
		}

		public void EnableCustomInput(bool enable)
		{
			textInput?.SetActive(enable);
		}

		public void ShowCharacterPickerPopup()
		{
			if (popup != null)
			{
				return;
			}
			popup = new GameObject("popup", typeof(RectTransform));
			popup.transform.SetParent(transform, false);
			var characters = (availableCharacters ?? (Character[])Enum.GetValues(typeof(Character))).ToList();
			if (includesNew && !characters.Contains(Character.New))
				characters.Add(Character.New);
			if (includesNone && !characters.Contains(Character.None))
				characters.Insert(0, Character.None);
			foreach (Character option in characters)
			{
				var item = new GameObject(option.ToString(), typeof(RectTransform), typeof(Image)).AddComponent<Button>();
				item.transform.SetParent(popup.transform, false);
				item.onClick.AddListener(() =>
				{
					Destroy(popup);
					popup = null;
					SetCharacter(option);
					onEndEdit?.Invoke(character, expression, customCharacter);
				});
			}
		}

		public void ShowExpressionsForCharacter(Character character, string customCharacter, bool includeNone, bool includeNew)
		{
			throw new NotImplementedException("gap");
		}
	}
}
