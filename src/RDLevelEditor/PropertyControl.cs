/*
 * Provides the base class for inspector controls that each edit one reflected property of a level
 * event, plus a factory that picks a prefab by the property's control attribute. Create
 * instantiates that prefab under the property's control container, links the new component back to
 * its Property, then calls Setup. Subclasses implement AddListeners to report user changes,
 * UpdateUI to copy the event's value into their widgets, and Save to write it back. GetEventValue
 * and SetEventValue do the reflection, so subclasses never touch the field directly.
 * SetPropertyControlHeight resizes a control and can force the surrounding list to lay out again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public abstract class PropertyControl : RDBase
    {
        /// <summary>
        /// Assigned only by Create. Until then it is null, so propertyInfo, GetEventValue and
        /// SetEventValue would throw, while label returns null instead.
        /// </summary>
        Property parentProperty { get; set; }

        /// <summary>
        /// A wrapper around the property's metadata. Its own propertyInfo member is the reflected
        /// member used by GetEventValue and SetEventValue.
        /// </summary>
        internal BasePropertyInfo propertyInfo => parentProperty.propertyInfo;

        internal Text label => parentProperty?.label;

        #region Abstract API
        public abstract GameObject controlObject { get; }

        /// <summary>
        /// Subclasses invoke the given ChangeAction when the user edits a value, usually with an
        /// optional callback and a sound name.
        /// </summary>
        public abstract void AddListeners(InspectorPanel.ChangeAction action);
        public abstract void Setup();

        public abstract void UpdateUI(LevelEvent_Base levelEvent);
        public abstract void Save(LevelEvent_Base levelEvent);
        #endregion

        internal object GetEventValue(LevelEvent_Base levelEvent)
        {
            // Value-type results come back boxed, so subclasses cast them or go through ToString.
            return parentProperty.propertyInfo.propertyInfo.GetValue(levelEvent);
        }

        internal void SetEventValue(LevelEvent_Base levelEvent, object value)
        {
            parentProperty.propertyInfo.propertyInfo.SetValue(levelEvent, value);
        }
        
        /// <summary>
        /// Sets the height in pixels on this control's RectTransform and, by default, on
        /// controlObject too. With updateProperty set, it also makes the owning Property and its
        /// list recompute their layout.
        /// </summary>
        internal void SetPropertyControlHeight(float height, bool updateControlObject = true, bool updateProperty = false)
        {
            var rect = GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);

            if (updateControlObject)
            {
                RectTransform rt = controlObject.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
            }

            if (updateProperty)
            {
                // Lets the Property re-evaluate its own layout after the height change.
                Property.UpdateProperty(parentProperty, propertyInfo);

                // Disabling and then re-enabling the parent's VerticalLayoutGroup forces a
                // rebuild, so sibling properties move to fit the new height. If the parent has no
                // VerticalLayoutGroup, GetComponent returns null and the next line throws.
                var layoutGroup = (Behaviour) parentProperty.transform.parent.GetComponent<VerticalLayoutGroup>();
                layoutGroup.enabled = false;
                layoutGroup.enabled = true;
            }
        }

        public static PropertyControl Create(Property property)
        {
            // RDConstants.data supplies one prefab for each supported attribute type.
            var consts = RDConstants.data;
            GameObject prefab;
            // Matches on the attribute's runtime type, and the first matching case wins. A null
            // attribute or an unlisted type reaches default and throws
            // ArgumentOutOfRangeException.
            switch (property.propertyInfo.controlAttribute)
            {
                case DescriptionAttribute _:
                    prefab = consts.descriptionControlPrefab;
                    break;
                case ButtonAttribute _:
                    prefab = consts.buttonControlPrefab;
                    break;
                case InputFieldAttribute _:
                    prefab = consts.inputFieldControlPrefab;
                    break;
                case ColorAttribute _:
                    prefab = consts.colorControlPrefab;
                    break;
                case DropdownAttribute _:
                    prefab = consts.dropdownControlPrefab;
                    break;
                case RowAttribute _:
                    prefab = consts.rowControlPrefab;
                    break;
                case CheckboxAttribute _:
                    prefab = consts.checkboxControlPrefab;
                    break;
                case ToggleGroupAttribute _:
                    prefab = consts.toggleGroupControlPrefab;
                    break;
                case SliderAttribute _:
                    prefab = consts.sliderControlPrefab;
                    break;
                case SliderAlphaAttribute _:
                    prefab = consts.sliderAlphaControlPrefab;
                    break;
                case SliderPercentAttribute _:
                    prefab = consts.sliderPercentControlPrefab;
                    break;
                case PositionPickerAttribute _:
                    prefab = consts.positionPickerControlPrefab;
                    break;
                case ExpPositionPickerAttribute _:
                    prefab = consts.expPositionPickerControlPrefab;
                    break;
                case CharacterPickerAttribute _:
                    prefab = consts.characterPickerControlPrefab;
                    break;
                case LetterMovementPickerAttribute _:
                    prefab = consts.letterMovementPickerControlPrefab;
                    break;
                case HandAttribute _:
                    prefab = consts.handControlPrefab;
                    break;
                case SoundAttribute _:
                    prefab = consts.soundControlPrefab;
                    break;
                case ImageAttribute _:
                    prefab = consts.imageControlPrefab;
                    break;
                case ReorderRoomsAttribute _:
                    prefab = consts.reorderRoomsControlPrefab;
                    break;
                case ShowRoomsAttribute _:
                    prefab = consts.showRoomsControlPrefab;
                    break;
                case SetRoomPerspectiveAttribute _:
                    prefab = consts.setRoomPerspectiveControlPrefab;
                    break;
                case FlipScreenAttribute _:
                    prefab = consts.flipScreenControlPrefab;
                    break;
                case PulsePickerAttribute _:
                    prefab = consts.pulsePickerControlPrefab;
                    break;
                case BPMCalculatorAttribute _:
                    prefab = consts.bpmCalculatorControlPrefab;
                    break;
                case BeatModifiersAttribute _:
                    prefab = consts.beatModifiersControlPrefab;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The instance is parented to property.controlContainer with worldPositionStays false,
            // so it takes the container's local layout.
            GameObject result = Instantiate(prefab, property.controlContainer, false);
            // The prefab must carry a PropertyControl subclass on its root object; otherwise this
            // returns null and the next line throws.
            PropertyControl componentResult = result.GetComponent<PropertyControl>();
            // Must be assigned before Setup, because Setup implementations read propertyInfo.
            componentResult.parentProperty = property;
            componentResult.Setup();

            return componentResult;
        }
    }
}
