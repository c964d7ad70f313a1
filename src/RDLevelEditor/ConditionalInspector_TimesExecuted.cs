using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// Text that is not a whole number counts as one time.
	/// </summary>
	public class ConditionalInspector_TimesExecuted : ConditionalInspector
	{
		public InputField maxTimes;

		void Awake()
		{
			maxTimes.onEndEdit.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			maxTimes.text = ((Conditional_TimesExecuted)conditional).maxTimes.ToString();
		}

		public override Conditional Save(int id)
		{
			return new Conditional_TimesExecuted(id) { maxTimes = int.TryParse(maxTimes.text, out int times) ? times : 1 };
		}
	}
}
