using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class PropertyControl_ToggleGroup : PropertyControl
	{
		public ToggleGroup toggleGroup;
		public string[] toggleOptions;

		public override GameObject controlObject => toggleGroup.gameObject;

		public void SetToggleOptions<T>(T[] options)
		{
			throw new NotImplementedException("gap");
		}

		public void SetThemeOptions(int count, string localizationPrefix)
		{
			throw new NotImplementedException("gap");
		}

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			throw new NotImplementedException("gap");
		}

		public override void Setup()
		{
			throw new NotImplementedException("gap");
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			throw new NotImplementedException("gap");
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			throw new NotImplementedException("gap");
		}
	}
}
