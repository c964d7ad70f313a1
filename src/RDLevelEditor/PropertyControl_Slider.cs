/*
 * Edits a numeric property with a slider. Setup fixes the slider's bounds once from the
 * attributes, UpdateUI loads the event's value, and Save writes it back, snapped when an interval
 * is set. Every value change raises the change action with no sound.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// Bounds come from the slider attribute, else the property's IntInfo or FloatInfo.
	/// </summary>
	public class PropertyControl_Slider : PropertyControl
	{
		public Slider slider;
		public float snapInterval;

		public override GameObject controlObject => slider.gameObject;

		public void UpdateBounds(float min, float max)
		{
			slider.minValue = min;
			slider.maxValue = max;
		}

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			slider.onValueChanged.AddListener(_ => action(null, null));
		}

		public override void Setup()
		{
			var attribute = propertyInfo.controlAttribute as SliderAttribute;
			var intInfo = propertyInfo.propertyInfo.GetCustomAttribute<IntInfoAttribute>();
			var floatInfo = propertyInfo.propertyInfo.GetCustomAttribute<FloatInfoAttribute>();
			snapInterval = attribute?.snapInterval ?? 0f;
			// Example: with no slider attribute and IntInfo(0, 10), the range is 0 to 10. With no
			// attributes at all it is 0 to 100, or 0 to 1 for a percent slider. An IntInfo with no
			// range gives int.MinValue to int.MaxValue.
			float min = attribute?.min ?? intInfo?.Min ?? floatInfo?.Min ?? 0f;
			float max = attribute?.max ?? intInfo?.Max ?? floatInfo?.Max ?? (propertyInfo.controlAttribute is SliderPercentAttribute ? 1f : 100f);
			UpdateBounds(min, max);
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			// Convert.ToSingle accepts both int and float values.
			slider.value = Convert.ToSingle(GetEventValue(levelEvent));
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			// Example: a snapInterval of 0.25 with the slider at 1.3 gives round(5.2) * 0.25 =
			// 1.25.
			float value = snapInterval > 0f ? Mathf.Round(slider.value / snapInterval) * snapInterval : slider.value;
			// Int properties are rounded once more, so the value stored is an int.
			SetEventValue(levelEvent, propertyInfo is IntPropertyInfo ? Mathf.RoundToInt(value) : (object)value);
		}
	}
}
