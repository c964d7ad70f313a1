/*
 * Inspector for a custom conditional. It loads the expression into a text field, and Save builds a
 * new conditional from the text. Finishing an edit makes the conditionals panel update the
 * conditional.
 */
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalInspector_Custom : ConditionalInspector
	{
		public InputField expression;

		void Awake()
		{
			expression.onEndEdit.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			expression.text = ((Conditional_Custom)conditional).expression;
		}

		public override Conditional Save(int id)
		{
			return new Conditional_Custom(id) { expression = expression.text };
		}
	}
}
