/*
 * Inspector for the language conditional. A dropdown lists every SystemLanguage in enum order, and
 * the selected index maps to and from that same array. Each change makes the conditionals panel
 * update the conditional.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalInspector_Language : ConditionalInspector
	{
		public Dropdown language;
		/// <summary>
		/// Built once and shared, so option indices line up with this array; UpdateData and Save
		/// both depend on that order.
		/// </summary>
		static readonly SystemLanguage[] languages = (SystemLanguage[])Enum.GetValues(typeof(SystemLanguage));

		void Awake()
		{
			RDEditorUtils.AddOptionsWithEnumArray(language, languages);
			language.onValueChanged.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			language.value = Array.IndexOf(languages, ((Conditional_Language)conditional).language);
		}

		public override Conditional Save(int id)
		{
			return new Conditional_Language(id) { language = languages[language.value] };
		}
	}
}
