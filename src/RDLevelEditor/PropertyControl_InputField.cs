/*
 * Binds an event property to a text field. UpdateUI formats the current value with the invariant
 * culture. Save parses the text back through TryParse and writes it only when every part parses.
 * Array text is split on commas and each part is parsed as the element type, while nullable types
 * parse as their underlying type. Ints are clamped to an IntInfo range on the property, and floats
 * to a FloatPropertyInfo's range. The change action fires when editing ends, with the value-change
 * sound.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// A text field for a number, a text, or a list of them separated by commas (a pair of numbers by a space); text
	/// that does not read as the value's type leaves the event's value as it was.
	/// </summary>
	public class PropertyControl_InputField : PropertyControl
	{
		public InputField inputField;
		public Text unit;

		public override GameObject controlObject => inputField.gameObject;

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			inputField.onEndEdit.AddListener(_ => action(null, "sndEditorValueChange"));
		}

		public override void Setup()
		{
			// The unit label comes from the InputField attribute, and it is empty when that
			// attribute is absent.
			unit.text = (propertyInfo.controlAttribute as InputFieldAttribute)?.unit ?? "";
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			object value = GetEventValue(levelEvent);
			// Example: a float array {1.5, 2} shows as "1.5, 2", and a Float2 (3, 4) shows as "3
			// 4".
			inputField.text = value is Array array ? string.Join(", ", array.Cast<object>().Select(Format)) : Format(value);
		}

		/// <summary>
		/// The invariant culture always writes a dot as the decimal point, which matches the
		/// invariant parse in TryParse.
		/// </summary>
		static string Format(object value) => value switch
		{
			float f => f.ToString(CultureInfo.InvariantCulture),
			Float2 f => Format(f.x) + " " + Format(f.y),
			_ => value?.ToString() ?? ""
		};

		public override void Save(LevelEvent_Base levelEvent)
		{
			Type type = propertyInfo.propertyInfo.PropertyType;
			// Example: a float? property parses as float, and an int[] parses each part as int.
			Type elementType = type.IsArray ? type.GetElementType() : Nullable.GetUnderlyingType(type) ?? type;
			string[] parts = type.IsArray ? inputField.text.Split(',') : new[] { inputField.text };
			// Parsed values go into a typed array first, so a failure on any part returns before
			// the event is touched.
			Array values = Array.CreateInstance(elementType, parts.Length);
			for (int i = 0; i < parts.Length; i++)
			{
				if (!TryParse(parts[i].Trim(), elementType, out object value))
				{
					return;
				}
				values.SetValue(value, i);
			}
			// A single value is stored as the one element at index 0.
			SetEventValue(levelEvent, type.IsArray ? values : values.GetValue(0));
		}

		bool TryParse(string text, Type type, out object value)
		{
			// Starting with the raw text lets string properties succeed without a branch of their
			// own.
			value = text;
			if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
			{
				var range = propertyInfo.propertyInfo.GetCustomAttribute<IntInfoAttribute>();
				// Example: typing 150 with an IntInfo range of 0 to 100 stores 100, so
				// out-of-range numbers are clamped, not rejected.
				value = range == null ? i : Mathf.Clamp(i, range.Min, range.Max);
			}
			else if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) && !float.IsNaN(f))
				value = propertyInfo is FloatPropertyInfo range ? Mathf.Clamp(f, range.min, range.max) : f;
			else if (type == typeof(bool) && bool.TryParse(text, out bool b))
				value = b;
			else if (type == typeof(FloatExpression))
				value = new FloatExpression { exp = text };
			else if (type == typeof(Float2) && text.Split(' ', StringSplitOptions.RemoveEmptyEntries) is { Length: 2 } xy && TryParse(xy[0], typeof(float), out object x) && TryParse(xy[1], typeof(float), out object y))
				value = new Float2((float)x, (float)y);
			else if (type != typeof(string))
				return false;
			// Strings and FloatExpression always succeed. NaN, unparsable numbers, and Float2 text
			// without exactly two space-separated numbers fail, so Save keeps the old value.
			return true;
		}
	}
}
