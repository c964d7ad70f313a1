using System;
using System.Reflection;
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

		/// <summary>
		/// The property is as tall as its control.
		/// </summary>
		public static void UpdateProperty(Property property, BasePropertyInfo propertyInfo)
		{
			var rect = property.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, property.control.GetComponent<RectTransform>().sizeDelta.y);
		}

		/// <summary>
		/// Shows the event's value; a property whose enabledIf method says no is hidden.
		/// </summary>
		public void UpdateUI(LevelEvent_Base levelEvent)
		{
			string enabledIf = propertyInfo.enabledIf;
			MethodInfo method = enabledIf == null ? null : levelEvent.GetType().GetMethod(enabledIf, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
			bool enabled = method == null || (bool)method.Invoke(levelEvent, null);
			gameObject.SetActive(enabled);
			control.UpdateUI(levelEvent);
		}

		public void Save(LevelEvent_Base levelEvent)
		{
			control.Save(levelEvent);
		}
	}
}
