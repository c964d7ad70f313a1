using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class Property : MonoBehaviour
	{
		public Text label;
		public Transform controlContainer;
		public PropertyControl control;
		public BasePropertyInfo propertyInfo;

		public static void UpdateProperty(Property property, BasePropertyInfo propertyInfo)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateUI(LevelEvent_Base levelEvent)
		{
			throw new NotImplementedException("gap");
		}

		public void Save(LevelEvent_Base levelEvent)
		{
			control.Save(levelEvent);
		}
	}
}
