/*
 * Edits a string-valued property in which each character belongs to one button in a row of sprite
 * buttons. A second row of buttons selects a single syncopated beat. Clicking a button cycles that
 * character through a set chosen by mouse button, changes the private value string and reports the
 * change. UpdateUI loads the string and picks each button's sprite from its character, and Save
 * redraws the sprites and writes the string back. AddListeners must run before UpdateUI, because
 * it builds the sprites array that UpdateUI indexes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RDLevelEditor
{
    public class PropertyControl_BeatModifiers : PropertyControl
    {
        /// <summary>
        /// A character's position in this array selects the sprite at the same position in sprites,
        /// so the two arrays are kept in the same order.
        /// </summary>
        private char[] allIdentifiers = new char[] {
            ')', '\u0000', '1', '\u0000', '.', '\u0000'
        };

        /// <summary>
        /// Cycled on left clicks. The uncommon set is used for right clicks and the special set for
        /// middle clicks, each only when the attribute enables that button.
        /// </summary>
        private char[] commonIdentifiers = new char[] {
            '-', 'x'
        };

        private char[] uncommonIdentifiers = new char[] {
            'u', 'd'
        };
        
        private char[] specialIdentifiers = new char[] {
            'b', 'r'
        };

        /// <summary>
        /// Index of the selected syncopation button, or -1 when none is selected. Save writes only
        /// value to the event; this index stays on the component.
        /// </summary>
        public int syncoBeat = -1;

        public RDEventTrigger[] buttons;
        public RDEventTrigger[] syncoButtons;

        public Sprite normalPulse;
        public Sprite beatX;
        public Sprite upArrow;
        public Sprite downArrow;
        public Sprite pull;
        public Sprite release;

        public Sprite syncoOn;
        public Sprite syncoOff;

        [NonSerialized]
        public int[] buttonState;
        private Sprite[] sprites;

        private string value;

        public override GameObject controlObject => gameObject;
        
        private BeatModifiersAttribute controlAttribute => (BeatModifiersAttribute) propertyInfo.controlAttribute;
        public override void AddListeners(InspectorPanel.ChangeAction action)
        {
            sprites = new Sprite[] {
                normalPulse,
                beatX,
                upArrow,
                downArrow,
                pull,
                release
            };

            this.buttonState = new int[6];
            int i = 0;
            foreach (var button in buttons)
            {
                // Copied on each iteration so every lambda captures its own index rather than the
                // shared counter i.
                int beatIndex = i;
                button.onClick = (PointerEventData e) =>
                {
                    bool common = controlAttribute.leftClick && e.button == PointerEventData.InputButton.Left;
                    bool special = controlAttribute.middleClick && e.button == PointerEventData.InputButton.Middle;
                    bool uncommon = controlAttribute.rightClick && e.button == PointerEventData.InputButton.Right;

                    // Left click takes priority over middle, and middle over right. If the
                    // attribute disables the pressed button, identifiers stays null and the click
                    // is ignored.
                    var identifiers = common ? commonIdentifiers 
                        : special ? specialIdentifiers
                        : uncommon ? uncommonIdentifiers 
                        : null;

                    if (identifiers == null) return;
                    
                    var current = Array.IndexOf(identifiers, value[beatIndex]);

                    // With the common set, '-' becomes 'x' and 'x' wraps back to '-'. Any
                    // character not in the set (IndexOf returns -1) restarts at '-'.
                    var next = current != -1 ? (current + 1) % identifiers.Length : 0;
                    var chars = value.ToCharArray();
                    chars[beatIndex] = identifiers[next];

                    // Strings are immutable, so the edited char array is rebuilt into a new
                    // string.
                    value = new string(chars);
                    
                    // Only the local string has changed here; it reaches the event through Save.
                    action.Invoke(null, "sndButtonClick");
                };
                i++;
            }

            {
                int beatIndex = 0;
                foreach (var button in syncoButtons)
                {
                    int capturedIndex = beatIndex;

                    button.onClick = (PointerEventData e) =>
                    {
                        bool selection = controlAttribute.syncoBeat && e.button == PointerEventData.InputButton.Left;

                        if (selection)
                        {
                            // Clicking the selected beat again clears the selection to -1;
                            // clicking a different beat moves it there.
                            syncoBeat = (syncoBeat == capturedIndex) ? -1 : capturedIndex;
                            action.Invoke(null, "sndButtonClick");
                        }
                    };
                    beatIndex++;
                }
            }
        }

        public override void Setup()
        {

        }

        public override void UpdateUI(LevelEvent_Base levelEvent)
        {
            // The string needs at least as many characters as there are buttons, otherwise
            // value[j] throws IndexOutOfRangeException.
            this.value = GetEventValue(levelEvent).ToString();

            int j = 0;
            foreach (var button in buttons)
            {
                var index = Array.IndexOf(allIdentifiers, value[j]);
                button.GetComponent<Image>().sprite = sprites[index];
                j++;
            }
            {
                int j2 = 0;
                foreach (var button in syncoButtons)
                {
                    // At most one button shows syncoOn; when syncoBeat is -1, every button shows
                    // syncoOff.
                    button.GetComponent<Image>().sprite = (j2 == this.syncoBeat) ? syncoOn : syncoOff;
                    j2++;
                }
            }
        }

        public override void Save(LevelEvent_Base levelEvent)
        {
            // Redraws the same sprites as UpdateUI, so the buttons reflect clicks made since the
            // last load.
            int i = 0;
            foreach (var button in buttons)
            {
                var index = Array.IndexOf(allIdentifiers, value[i]);
                button.GetComponent<Image>().sprite = sprites[index];
                i++;
            }
            {
                int i2 = 0;
                foreach (var button in syncoButtons)
                {
                    button.GetComponent<Image>().sprite = (i2 == this.syncoBeat) ? syncoOn : syncoOff;
                    i2++;
                }
            }

            SetEventValue(levelEvent, value);
        }
    }
}
