/*
 * Control attribute that selects the character picker and carries its settings.
 */
using System;

namespace RDLevelEditor
{
	public class CharacterPickerAttribute : Attribute
	{
		public readonly Character[] availableCharacters;
		public readonly bool includesCustomChars;
		public readonly bool returnsExpression;
		public readonly bool portraitPicker;
		public readonly bool includesNew;
		public readonly bool includesNone;
		public readonly bool emptyIsIgnore;
		public readonly bool showFilePicker;

		/// <summary>
		/// showCustom both turns on includesCustomChars and forces showFilePicker, so
		/// showFilePicker is true when either flag is passed.
		/// </summary>
		public CharacterPickerAttribute(Character[] availableCharacters = null, bool showUseless = false, bool showCustom = false, bool returnsExpression = false, bool portraitPicker = false, bool includesNew = false, bool includesNone = false, bool emptyIsIgnore = false, bool showCpuOnly = false, bool showFilePicker = false, string labelKey = null)
		{
			this.availableCharacters = availableCharacters;
			includesCustomChars = showCustom;
			this.returnsExpression = returnsExpression;
			this.portraitPicker = portraitPicker;
			this.includesNew = includesNew;
			this.includesNone = includesNone;
			this.emptyIsIgnore = emptyIsIgnore;
			this.showFilePicker = showFilePicker || showCustom;
		}
	}
}
