/*
 * Inspector for the last-hit conditional. It maps between dropdown indices and the stored row and
 * hit result, and each change makes the conditionals panel update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// The row (the first option is any row) and the hit result.
	/// </summary>
	public class ConditionalInspector_LastHit : ConditionalInspector
	{
		public Dropdown row;
		public Dropdown result;

		void Awake()
		{
			row.onValueChanged.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
			RDEditorUtils.AddOptionsWithEnumValues<HitType>(result, true);
			result.onValueChanged.AddListener(_ => editor.conditionalsPanel.UpdateConditional());
		}

		public override void UpdateData(Conditional conditional)
		{
			var lastHit = (Conditional_LastHit)conditional;
			row.ClearOptions();
			// Options are rebuilt on every load to match the current row count. Index 0 is any row
			// and index i is row i-1, so row -1 shows as option 0 and row 2 as option 3.
			row.AddOptions(new List<string> { RDString.Get("editor.Conditionals.anyRow") }.Concat(editor.rowsData.Select((_, i) => (i + 1).ToString())).ToList());
			row.value = lastHit.row + 1;
			result.value = (int)lastHit.result;
		}

		public override Conditional Save(int id)
		{
			// Subtracting one undoes the shift, turning option 0 back into -1.
			return new Conditional_LastHit(id) { row = row.value - 1, result = (HitType)result.value };
		}
	}
}
