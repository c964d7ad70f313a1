/*
 * Keeps the theme event's inspector options in line with the chosen preset. On both refresh and
 * save, the variant toggle group gets that theme's labels, and the position slider gets that
 * theme's scroll bounds. This runs just before each property is updated or saved. The checks use
 * the event's own enable conditions, so themes without variants or positioning leave those
 * controls untouched.
 */
using UnityEngine;
namespace RDLevelEditor
{
    public class InspectorPanel_SetTheme : InspectorPanel
    {
        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_SetTheme eventCasted = (LevelEvent_SetTheme)levelEvent;
            foreach (Property property in properties)
            {
                // EnableVariantIf checks that ThemeVariants contains the preset, so the dictionary
                // lookup below cannot miss.
                if (property.name == nameof(eventCasted.variant) && eventCasted.EnableVariantIf())
                {
                    PropertyControl_ToggleGroup toggleGroup = (PropertyControl_ToggleGroup)property.control;
                    // Localization keys use the enum name, for example a preset named Garden gives
                    // the prefix enum.RDTheme.Garden.
                    toggleGroup.SetThemeOptions(RDEditorConstants.ThemeVariants[eventCasted.preset], $"enum.RDTheme.{eventCasted.preset}");
                }
                if (property.name == nameof(eventCasted.positionX) && eventCasted.EnablePositionFieldIf())
                {
                    // Bounds change only when the theme supports positioning and the custom
                    // position box is ticked.
                    UpdateScrollBounds(property, eventCasted.preset);
                }
                property.UpdateUI(levelEvent);
            }
        }
        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            LevelEvent_SetTheme eventCasted = (LevelEvent_SetTheme)levelEvent;
            foreach (Property property in properties)
            {
                // Options are refreshed again before saving, so the variant control reads against
                // the current preset's option list.
                if (property.name == nameof(eventCasted.variant) && eventCasted.EnableVariantIf())
                {
                    PropertyControl_ToggleGroup toggleGroup = (PropertyControl_ToggleGroup)property.control;
                    toggleGroup.SetThemeOptions(RDEditorConstants.ThemeVariants[eventCasted.preset], $"enum.RDTheme.{eventCasted.preset}");
                }
                if (property.name == nameof(eventCasted.positionX) && eventCasted.EnablePositionFieldIf())
                {
                    UpdateScrollBounds(property, eventCasted.preset);
                }
                property.Save(levelEvent);
            }
        }
        /// <summary>
        /// Reads the theme's bounds as a Vector2, with x as the slider's lower limit and y as its
        /// upper limit. Presets without an entry return early and keep the slider's current bounds.
        /// </summary>
        public void UpdateScrollBounds(Property property, RDTheme preset)
        {
            if (!RDEditorConstants.EditorThemeBounds.TryGetValue(preset, out Vector2 bounds)) { return; }
            PropertyControl_Slider slider = (PropertyControl_Slider)property.control;
            slider.UpdateBounds(bounds.x, bounds.y);
        }
    }
}
