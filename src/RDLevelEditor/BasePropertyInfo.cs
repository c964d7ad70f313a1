/*
 * Describes an event property for the inspector. For picks an info subclass from the property's
 * value type, unwrapping nullables, and then picks the control attribute that decides which
 * editing control is built. A control attribute written on the property wins. Otherwise a default
 * follows from the type, and an unknown type gets none, which InspectorPanel.Awake takes as a
 * reason to skip the property.
 */
using System;
using System.Linq;
using System.Reflection;

namespace RDLevelEditor
{
	public class BasePropertyInfo
	{
		public PropertyInfo propertyInfo;
		public Attribute controlAttribute;
		public string enabledIf;

		public virtual BasePropertyInfo NullableUnderlying => this;

		/// <summary>
		/// Only attributes whose exact runtime type is in this list count, because Contains
		/// compares types; a subclass of one of these would not match.
		/// </summary>
		static readonly Type[] controlAttributes = { typeof(DescriptionAttribute), typeof(ButtonAttribute), typeof(InputFieldAttribute), typeof(ColorAttribute), typeof(DropdownAttribute), typeof(RowAttribute), typeof(CheckboxAttribute), typeof(ToggleGroupAttribute), typeof(SliderAttribute), typeof(SliderAlphaAttribute), typeof(SliderPercentAttribute), typeof(PositionPickerAttribute), typeof(ExpPositionPickerAttribute), typeof(CharacterPickerAttribute), typeof(LetterMovementPickerAttribute), typeof(HandAttribute), typeof(SoundAttribute), typeof(ImageAttribute), typeof(ReorderRoomsAttribute), typeof(ShowRoomsAttribute), typeof(SetRoomPerspectiveAttribute), typeof(FlipScreenAttribute), typeof(PulsePickerAttribute), typeof(BPMCalculatorAttribute), typeof(BeatModifiersAttribute) };

		/// <summary>
		/// The info kind follows the value's type (a nullable one its underlying type); the control is the property's
		/// control attribute, else the one its type takes; null where neither is known.
		/// </summary>
		public static BasePropertyInfo For(PropertyInfo property)
		{
			// An int? property is handled as int here, so it gets IntPropertyInfo and an input
			// field.
			Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			BasePropertyInfo info;
			if (type.IsEnum)
				info = new EnumPropertyInfo { enumType = type };
			else if (type == typeof(int))
				info = new IntPropertyInfo();
			else if (type == typeof(float))
			{
				// Without a FloatInfo attribute both ends stay infinite, so the range is
				// unbounded.
				var range = property.GetCustomAttribute<FloatInfoAttribute>();
				info = new FloatPropertyInfo { min = range?.Min ?? float.NegativeInfinity, max = range?.Max ?? float.PositiveInfinity };
			}
			else if (type == typeof(string))
				info = new StringPropertyInfo();
			else if (type == typeof(ColorOrPalette))
				info = new ColorPropertyInfo();
			else if (type == typeof(FloatExpression2))
				info = new FloatExpression2PropertyInfo();
			else
				info = new BasePropertyInfo();
			info.propertyInfo = property;
			// If a property carries more than one control attribute, the first one returned wins.
			info.controlAttribute = property.GetCustomAttributes().FirstOrDefault(a => controlAttributes.Contains(a.GetType()));
			// This default applies only where no control attribute was written. Bool and Float2
			// get a control here even though the branch above gave them a plain BasePropertyInfo.
			info.controlAttribute ??= type == typeof(bool) ? new CheckboxAttribute()
				: type == typeof(Character) ? new CharacterPickerAttribute()
				: type.IsEnum ? new DropdownAttribute()
				: type == typeof(int) || type == typeof(float) || type == typeof(string) ? new InputFieldAttribute()
				: type == typeof(ColorOrPalette) ? new ColorAttribute()
				: type == typeof(Float2) ? new PositionPickerAttribute()
				: type == typeof(FloatExpression2) ? new ExpPositionPickerAttribute()
				: type == typeof(SoundDataStruct) ? new SoundAttribute()
				: type == typeof(Character) ? new CharacterPickerAttribute()
				: null;
			return info;
		}
	}
}
