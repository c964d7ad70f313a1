/*
 * Inspector for the narration conditional. A toggle mirrors the enabled flag, and each change
 * makes the conditionals panel update the conditional. Save builds a new conditional from the
 * toggle's state.
 */
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalInspector_Narration : ConditionalInspector
	{
		public Toggle narrationEnabled;

		void Awake()
		{
			narrationEnabled.onValueChanged.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			narrationEnabled.isOn = ((Conditional_Narration)conditional).enabled;
		}

		public override Conditional Save(int id)
		{
			return new Conditional_Narration(id) { enabled = narrationEnabled.isOn };
		}
	}
}
