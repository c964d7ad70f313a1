using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class PropertyControl_Sound : PropertyControl
	{
		public override GameObject controlObject => gameObject;

		public void SetMixerPath(string mixerPath)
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
