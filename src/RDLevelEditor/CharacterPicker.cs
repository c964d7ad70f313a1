using System;
using UnityEngine;

namespace RDLevelEditor
{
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
		public Action<Character, string, string> onEndEdit;

		public void SetCharacter(Character character, string customCharacter = null)
		{
			throw new NotImplementedException("gap");
		}

		public void SetExpression(string expression)
		{
			throw new NotImplementedException("gap");
		}

		public void SetCustomExpression(string expression, string fallback)
		{
			throw new NotImplementedException("gap");
		}

		public void EnableCustomInput(bool enable)
		{
			throw new NotImplementedException("gap");
		}

		public void ShowCharacterPickerPopup()
		{
			throw new NotImplementedException("gap");
		}

		public void ShowExpressionsForCharacter(Character character, string customCharacter, bool includeNone, bool includeNew)
		{
			throw new NotImplementedException("gap");
		}
	}
}
