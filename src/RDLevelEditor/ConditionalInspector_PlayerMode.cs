/*
 * Inspector for the player-mode conditional. A toggle mirrors the two-player flag, and each change
 * makes the conditionals panel update the conditional. Save builds a new conditional from the
 * toggle's state.
 */
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalInspector_PlayerMode : ConditionalInspector
	{
		public Toggle twoPlayerMode;

		void Awake()
		{
			twoPlayerMode.onValueChanged.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			twoPlayerMode.isOn = ((Conditional_PlayerMode)conditional).twoPlayerMode;
		}

		public override Conditional Save(int id)
		{
			return new Conditional_PlayerMode(id) { twoPlayerMode = twoPlayerMode.isOn };
		}
	}
}
