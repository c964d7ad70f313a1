/*
 * Edits a row index with a dropdown. UpdateUI rebuilds the options on every call, so the list
 * follows the rows the level has now. Save maps the chosen option back to a row index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// The level's rows, with a first "none" option (-1) where the attribute includes it.
	/// </summary>
	public class PropertyControl_Row : PropertyControl
	{
		public Dropdown dropdown;

		bool includesNone => ((RowAttribute)propertyInfo.controlAttribute).includesNone;

		public override GameObject controlObject => dropdown.gameObject;

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			dropdown.onValueChanged.AddListener(_ => action(null, "sndListClick"));
		}

		public override void Setup()
		{
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			dropdown.ClearOptions();
			if (includesNone)
			{
				dropdown.AddOptions(new List<string> { RDString.Get("editor.none") });
			}
			RDEditorUtils.AddOptionsWithRowsList(dropdown);
			// When the none option is present, row -1 maps to option 0 and row 2 to option 3; Save
			// subtracts the same offset.
			dropdown.value = (int)GetEventValue(levelEvent) + (includesNone ? 1 : 0);
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			SetEventValue(levelEvent, dropdown.value - (includesNone ? 1 : 0));
		}
	}
}
