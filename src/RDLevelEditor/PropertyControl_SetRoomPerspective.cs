using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class PropertyControl_SetRoomPerspective : PropertyControl
	{
		public bool[] positionPickersUsed = { true, true, true, true };

		public override GameObject controlObject => gameObject;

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
