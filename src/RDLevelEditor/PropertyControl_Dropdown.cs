/*
 * Edits an enum, string or int property with a Dropdown. For enums, AddListeners fills the
 * options: a fixed ease list for DG.Tweening.Ease, otherwise the attribute's options or the enum's
 * names. UpdateUI turns the stored value into a dropdown index and Save turns the index back.
 * Enums and strings go through the values array, while ints use the index itself. String
 * properties need SetDropdownOptions to have set values before loading.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_Dropdown : PropertyControl
    {
        public Dropdown dropdown;
        /// <summary>
        /// Raw option names in dropdown order. The texts actually shown may be localized versions
        /// of them.
        /// </summary>
        private string[] values;

        public override GameObject controlObject => dropdown.gameObject;

        private DropdownAttribute controlAttribute => (DropdownAttribute) propertyInfo.controlAttribute;
        public string[] dropdownOptions => values;
        
        /// <summary>
        /// The hard cast throws for non-enum property info, so this and isEase are read only on
        /// enum paths.
        /// </summary>
        private Type enumType => ((EnumPropertyInfo) propertyInfo.NullableUnderlying)?.enumType;
        private bool isEase => enumType == typeof(DG.Tweening.Ease);

        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            if (propertyInfo.NullableUnderlying is EnumPropertyInfo)
            {
                if (isEase)
                {
                    // Ease options come from availableEases and values is left unset, so ease
                    // loading and saving index availableEases directly.
                    RDEditorUtils.AddOptionsWithEnumArray(dropdown, RDEditorConstants.availableEases);
                }
                else
                {
                    // The attribute's options, when given, replace the full list of enum names.
                    SetDropdownOptions(controlAttribute.options ?? Enum.GetNames(enumType));
                }
            }

            dropdown.onValueChanged.AddListener(_ =>
            {
                action.Invoke(null, "sndListClick");
            });
        }

        public override void Setup()
        {
            
        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            var value = GetEventValue(levelEvent);

            dropdown.value = propertyInfo.NullableUnderlying switch
            {
                EnumPropertyInfo _ => isEase ? Array.IndexOf(RDEditorConstants.availableEases, (DG.Tweening.Ease) value) : Array.IndexOf(values, value.ToString()),
                StringPropertyInfo _ => Array.IndexOf(values, value.ToString()),
                IntPropertyInfo _ => Convert.ToInt32(value),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            object value = propertyInfo.NullableUnderlying switch
            {
                EnumPropertyInfo _ => isEase ? RDEditorConstants.availableEases[dropdown.value] : Enum.Parse(enumType, values[dropdown.value], true),
                StringPropertyInfo _ => values[dropdown.value],
                IntPropertyInfo _ => dropdown.value,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            SetEventValue(levelEvent, value);
        }

        public void SetDropdownOptions(string[] options, bool localize = true)
        {
            values = options;

            // When localized, each option is looked up under the key "enum.EnumName.option". For
            // example, option "Left" of an enum named Side uses "enum.Side.Left". This reads
            // enumType, so it needs an enum property.
            var localOptions = localize ? options.Cast<object>().Select(value => localize ? RDString.Get($"enum.{enumType.Name}.{value}") : value.ToString()).ToList() : values.ToList();
            dropdown.ClearOptions();
            dropdown.AddOptions(localOptions);
        }

        public void SetDropdownOptions<T>(T[] options, bool localize = true)
        {
            // Turns each option into its string form. OfType<object> drops null entries.
            var optionValues = options.OfType<object>().Select(x => x.ToString()).ToArray();
            SetDropdownOptions(optionValues, localize);
        }
    }
}
