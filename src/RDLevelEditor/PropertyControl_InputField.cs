using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class PropertyControl_InputField : PropertyControl
	{
		public InputField inputField;
		public Text unit;

		public override GameObject controlObject => inputField.gameObject;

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
