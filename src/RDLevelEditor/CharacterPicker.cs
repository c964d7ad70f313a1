/*
 * Editor control for choosing a character or one of its expressions. A popup of buttons is built
 * under the picker, either from the character list or from the expressions found for a character.
 * Clicking a button destroys the popup and stores the pick through SetCharacter or SetExpression,
 * which also update the label. It then reports character, expression and custom character through
 * onEndEdit. Only one popup exists at a time.
 */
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
		/// <summary>
		/// Non-null while a popup is open; both Show methods return early then, so a second popup
		/// is never built over the first.
		/// </summary>
		GameObject popup;

		public void SetCharacter(Character character, string customCharacter = null)
		{
			this.character = character;
			this.customCharacter = customCharacter;
			// A Custom character with a non-empty name shows that name. Anything else, including
			// Custom with no name, shows the localized enum label.
			label.text = character == Character.Custom && !string.IsNullOrEmpty(customCharacter) ? customCharacter : RDString.Get("enum.Character." + character);
		}

		public void SetExpression(string expression)
		{
			this.expression = expression;
			label.text = expression;
		}

		public void SetCustomExpression(string expression, string fallback)
		{
			// A null or empty expression shows the fallback instead.
			SetExpression(string.IsNullOrEmpty(expression) ? fallback : expression);
		}

		public void EnableCustomInput(bool enable)
		{
			// The null-conditional lets pickers without a text input skip this.
			textInput?.SetActive(enable);
		}

		public void ShowCharacterPickerPopup()
		{
			if (popup != null)
			{
				return;
			}
			// Without an explicit list, every Character value is offered.
			var characters = (availableCharacters ?? (Character[])Enum.GetValues(typeof(Character))).ToList();
			if (includesNew && !characters.Contains(Character.New))
				characters.Add(Character.New);
			// None goes first and New last, and neither is added if the list already holds it.
			if (includesNone && !characters.Contains(Character.None))
				characters.Insert(0, Character.None);
			// Option texts are enum names, so a pick parses back to the same value. SetCharacter
			// is called without a custom name, so a pick clears customCharacter.
			ShowPopup(characters.Select(c => c.ToString()), option => SetCharacter(Enum.Parse<Character>(option)));
		}

		/// <summary>
		/// The popup lists the character's expressions, from its data or, for a custom character, its json.
		/// </summary>
		public void ShowExpressionsForCharacter(Character character, string customCharacter, bool includeNone, bool includeNew)
		{
			if (popup != null)
			{
				return;
			}
			// A custom character's clip names come from its name through RDEditorUtils. A built-in
			// character uses the clip keys of its base animation data. With no data loaded the
			// list is empty, giving a popup with no buttons.
			var expressions = character == Character.Custom
				? RDEditorUtils.AnimationClipNamesFromCustomCharacterName(customCharacter, "")
				: scrChar.baseCharacterAnimations != null && scrChar.baseCharacterAnimations.TryGetValue(character, out CustomAnimationData data) ? data.clips.Keys.ToList() : new System.Collections.Generic.List<string>();
			ShowPopup(expressions, SetExpression);
		}

		void ShowPopup(System.Collections.Generic.IEnumerable<string> options, Action<string> pick)
		{
			popup = new GameObject("popup", typeof(RectTransform));
			popup.transform.SetParent(transform, false);
			foreach (string option in options)
			{
				var item = new GameObject(option, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
				item.transform.SetParent(popup.transform, false);
				item.onClick.AddListener(() =>
				{
					// The popup is destroyed and cleared before the pick runs, so the callbacks
					// below find no open popup.
					Destroy(popup);
					popup = null;
					pick(option);
					// Runs after pick, so the callback receives the updated fields.
					onEndEdit?.Invoke(character, expression, customCharacter);
				});
			}
		}
	}
}
