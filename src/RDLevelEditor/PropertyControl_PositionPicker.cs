/*
 * Edits a Vector2 or Float2 property with the position picker. A Vector2 is converted to Float2
 * for display and back again when saving, so the picker only handles Float2.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class PropertyControl_PositionPicker : PropertyControl
	{
		public PositionPicker positionPicker;

		public override GameObject controlObject => positionPicker.gameObject;

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			positionPicker.onEndEdit += () => action(null, "sndEditorValueChange");
		}

		public override void Setup()
		{
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			object value = GetEventValue(levelEvent);
			// A null value, or a value of any other type, shows as Float2.empty.
			positionPicker.percent = value is Vector2 v ? new Float2(v) : value as Float2? ?? Float2.empty;
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			Float2 value = positionPicker.percent;
			// The property's declared type decides which form gets stored.
			SetEventValue(levelEvent, propertyInfo.propertyInfo.PropertyType == typeof(Vector2) ? value.ToVector2() : value);
		}
	}
}
