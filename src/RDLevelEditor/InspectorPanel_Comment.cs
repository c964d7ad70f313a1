/*
 * Runs the inspector for comment events, giving the comment's text box colours that follow the
 * event's colour and whether the box is being edited. The text control is looked up once by
 * property name and cached. LateUpdate watches for focus changes and recolours only when focus
 * flips, while loading and saving recolour unconditionally. Because UpdateTextColor runs last in
 * SaveProperties, its background, highlight and label colours are what remain after a save.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class InspectorPanel_Comment : InspectorPanel
    {
        private PropertyControl_InputField _textControl;

        /// <summary>
        /// Lazily found on first use by the property named "text" and cached in the backing field.
        /// </summary>
        PropertyControl_InputField textControl => _textControl ?? (_textControl = properties
            .Find(x => x.name == "text").control as PropertyControl_InputField);

        /// <summary>
        /// Last seen focus state, so colours are recomputed only on a transition rather than every
        /// frame.
        /// </summary>
        private bool focusedPrevious = false;

        private void LateUpdate()
        {
            bool focused = textControl.inputField.isFocused;
            if (focusedPrevious != focused)
            {
                focusedPrevious = focused;
                // Passes focus as the editing flag so the comment's colour set can differ while
                // typing.
                UpdateTextColor(currentLevelEvent as LevelEvent_Comment, focused);
            }
        }

        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            base.UpdateUIProperties(levelEvent);
            UpdateTextColor(levelEvent as LevelEvent_Comment);
        }

        public override void SaveProperties(LevelEvent_Base levelEvent)
        {
            var lecom = (LevelEvent_Comment)levelEvent;

            foreach (var prop in properties)
            {
                prop.Save(levelEvent);
            }
            
            // Tints the text box and its label with the event's colour; the later UpdateTextColor
            // call sets the normal colour, highlight and label colour again.
            foreach (var prop in properties)
            {
                if (prop.name == "text")
                {
                    var c = (PropertyControl_InputField)prop.control;
                    var colors = c.inputField.colors;
                    var color = lecom.color.ToColor();
                    colors.normalColor = color;
                    colors.highlightedColor = color + Color.white * 0.1f;
                    c.inputField.colors = colors;
                    c.label.color = color;
                }
            }

            base.SaveProperties(levelEvent);
            UpdateTextColor(levelEvent as LevelEvent_Comment);
        }

        private void UpdateTextColor(LevelEvent_Comment data, bool editing = false)
        {
            // The comment event supplies background, text and outline colours, varying with the
            // editing flag.
            var colors = data.GetCommentColors(editing);

            var l = textControl.label;
            var c = textControl.inputField;
            var colors2 = c.colors;
            
            // background
            colors2.normalColor = colors.backgroundColor;
            // Hover colour is the background nudged by 0.05 toward white when the background is
            // dark, and by 0.05 the other way when it is light.
            colors2.highlightedColor = colors2.normalColor + Color.white * (colors2.normalColor.ColorIsDark() ? 0.05f : -0.05f);
            c.colors = colors2;
            
            // text
            c.textComponent.color = colors.textColor;
            // The label takes the background colour, not the text colour.
            l.color = colors.backgroundColor;
            
            // border
            l.GetComponent<EightSidedOutline>().effectColor = colors.outlineColor;
        }
    }
}
