using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class PropertyControl_Slider : PropertyControl
	{
		public Slider slider;
		public float snapInterval;

		public override GameObject controlObject => slider.gameObject;

		public void UpdateBounds(float min, float max)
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
