/*
 * Draws and links the timeline controls for action-row level events. UpdateUIInternal places the
 * control from its bar, beat and row, then tints the icon layers according to the concrete event
 * type. It then picks the main sprite and refreshes the duration bar. Floating text and advance
 * text events are tied together by a shared id through the editor's eventControls_actions list.
 * Updating a floating text moves its advance text controls onto its row, and double-clicking
 * either kind adds the related controls to the editor's selection.
 */
using DG.Tweening;
using SimpleJSON;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RDTools;
using System;
using static RDLevelEditor.LevelEvent_SetVFXPreset;

namespace RDLevelEditor
{
    public class LevelEventControl_Action : LevelEventControl_Base
    {
        /// <summary>
        /// Main icon, tinted per event type; its sprite is chosen at the end of UpdateUIInternal.
        /// </summary>
        public Image icon;
        /// <summary>
        /// Overlay used for secondary colors such as end colors, outline colors and borders; it is
        /// only activated by the branches that set it.
        /// </summary>
        public Image iconSecondary;
        /// <summary>
        /// Extra overlay, set up here only for custom flash events as an outline on top of the two
        /// color layers.
        /// </summary>
        public Image iconTertiary;
        /// <summary>
        /// Preview layer for background events; it is hidden on every update and shown again only
        /// when there is something to preview.
        /// </summary>
        public RawImage rawImageBackground;
        public RawImage rawImageForeground;
        public Text label;

        public override void UpdateUIInternal()
        {
            base.UpdateUIInternal();

            // Position is recomputed on each update, so moving the event in time or to another row
            // only needs a UI refresh.
            RectTransform rect = GetComponent<RectTransform>();
            Vector2 pos = rect.anchoredPosition;
            pos.x = timeline.GetPosXFromBarAndBeat(new BarAndBeat(bar, beat));
            pos.y = timeline.GetPosYFromRowIndex(levelEvent.y);

            rect.anchoredPosition = pos;
            // Width is capped at 14: a cellWidth of 20 gives 14, and a cellWidth of 10 gives 10.
            rect.sizeDelta = new Vector2(Mathf.Min(14, cellWidth), cellHeight);

            // Both preview layers are hidden first so a control does not keep a stale layer from
            // an earlier state; the null checks allow prefabs that lack these layers.
            if (rawImageBackground != null)
            {
                rawImageBackground.gameObject.SetActive(false);
            }

            if (rawImageForeground != null)
            {
                rawImageForeground.gameObject.SetActive(false);
            }

            if (levelEvent is LevelEvent_SetBackgroundColor)
            {
                LevelEvent_SetBackgroundColor _levelEvent = levelEvent as LevelEvent_SetBackgroundColor;

                Color color = _levelEvent.color.ToColor();

                if (_levelEvent.backgroundType == BackgroundType.Color)
                {
                    // In solid color mode the icon turns black and the color itself is shown on
                    // the background layer.
                    icon.color = Color.black;

                    rawImageBackground.gameObject.SetActive(true);
                    rawImageBackground.color = color;
                }
                else
                {
                    // Image mode with no images shows a plain white icon and leaves the preview
                    // layer hidden.
                    if (_levelEvent.images.Length == 0)
                    {
                        icon.color = Color.white;
                    }
                    else
                    {
                        if ((_levelEvent.images?.Count() ?? 0) > 0)
                        {
                            // Only the first image is previewed; if no texture is found by that
                            // name, the icon takes the tint color so the color still shows.
                            var customTexture = RDEditorUtils.GetCustomTextureWithName(_levelEvent.images[0]);
                            rawImageBackground.texture = customTexture;

                            icon.color = customTexture == null ? color : Color.white;

                            rawImageBackground.gameObject.SetActive(true);
                            rawImageBackground.color = color;
                        }
                    }
                }

            }
            else if (levelEvent is LevelEvent_SetForeground)
            {
                LevelEvent_SetForeground _levelEvent = levelEvent as LevelEvent_SetForeground;

                Color color = _levelEvent.color.ToColor();

                // When images is null the comparison is null > 0, which is false, so the else
                // branch runs.
                if (_levelEvent.images?.Count() > 0)
                {
                    var customTexture = RDEditorUtils.GetCustomTextureWithName(_levelEvent.images[0]);
                    rawImageForeground.texture = customTexture;

                    icon.color = customTexture == null ? color : Color.white;

                    rawImageForeground.gameObject.SetActive(true);
                    rawImageForeground.color = color;
                }
                else
                {
                    icon.color = Color.white;
                }

            }
            else if (levelEvent is LevelEvent_CustomFlash)
            {
                LevelEvent_CustomFlash _levelEvent = levelEvent as LevelEvent_CustomFlash;

                // Opacity is a 0–100 percentage turned into alpha, so 50 becomes 0.5; a missing
                // color defaults to white and a missing opacity to 0, which is fully transparent.
                icon.color = (_levelEvent.startColor ?? Color.white).WithAlpha((_levelEvent.startOpacity ?? 0) / 100f).ToColor();
                iconSecondary.sprite = secondaryIconSprite;
                iconSecondary.color = (_levelEvent.endColor ?? Color.white).WithAlpha((_levelEvent.endOpacity ?? 0) / 100f).ToColor();
                iconSecondary.gameObject.SetActive(true);
                iconTertiary.sprite = GetIconFromName($"{levelEvent.name}_Outline");
                iconTertiary.gameObject.SetActive(true);
            }
            else if (levelEvent is LevelEvent_TintRows)
            {
                LevelEvent_TintRows _levelEvent = levelEvent as LevelEvent_TintRows;


                Color color = _levelEvent.tintColor.ToColor();

                // Each channel has (1 - alpha) added, which lightens weak tints toward white and
                // shows the result opaque. For example, (0.4, 0.2, 0, 0.5) becomes (0.9, 0.7, 0.5,
                // 1).
                icon.color = new Color(color.r + 1 - color.a, color.g + 1 - color.a, color.b + 1 - color.a, 1);

                iconSecondary.color = _levelEvent.borderColor.ToColor();
                // Glow borders use the _Glow sprite and any other border uses _Outline; the
                // overlay is hidden when the border is None.
                iconSecondary.sprite = GetIconFromName(levelEvent.name + (_levelEvent.border == BorderType.Glow ? "_Glow" : "_Outline"));
                iconSecondary.gameObject.SetActive(_levelEvent.border != BorderType.None);
            }
            else if (levelEvent is LevelEvent_PaintHands)
            {
                LevelEvent_PaintHands _levelEvent = levelEvent as LevelEvent_PaintHands;


                Color color = _levelEvent.tintColor.ToColor();

                icon.color = new Color(color.r + 1 - color.a, color.g + 1 - color.a, color.b + 1 - color.a, 1);

                iconSecondary.color = _levelEvent.borderColor.ToColor();
                iconSecondary.sprite = GetIconFromName(levelEvent.name + (_levelEvent.border == BorderType.Glow ? "_Glow" : "_Outline"));
                iconSecondary.gameObject.SetActive(_levelEvent.border != BorderType.None);

            }
            else if (levelEvent is LevelEvent_FloatingText)
            {
                LevelEvent_FloatingText _levelEvent = levelEvent as LevelEvent_FloatingText;

                icon.color = _levelEvent.color.ToColor();

                iconSecondary.color = _levelEvent.outlineColor.ToColor();
                iconSecondary.sprite = secondaryIconSprite;
                iconSecondary.gameObject.SetActive(true);


                // Every action control is scanned; advance text events with the same id are moved
                // to this floating text's row and redrawn, so they follow it when it changes rows.
                foreach (LevelEventControl_Base eventControl in editor.eventControls_actions)
                {
                    if (eventControl.levelEvent is LevelEvent_AdvanceText)
                    {
                        LevelEvent_AdvanceText _levelEvent2 = (LevelEvent_AdvanceText)eventControl.levelEvent;
                        if (_levelEvent2.id == _levelEvent.id)
                        {
                            _levelEvent2.y = levelEvent.y;
                            eventControl.UpdateUI();
                        }
                    }
                }
            }
            else if (levelEvent is LevelEvent_AdvanceText)
            {
                // Advance text markers are half as wide as normal: min(14, cellWidth * 0.5).
                rect.sizeDelta = new Vector2(Mathf.Min(14, cellWidth * 0.5f), cellHeight);
                LevelEvent_FloatingText _levelEvent = (levelEvent as LevelEvent_AdvanceText).floatingText;
                RectTransform rect1 = icon.rectTransform;
                rect1.anchorMin = new Vector2(0.5f, 0);
                rect1.anchorMax = new Vector2(0.5f, 1);
                // Icon width scales with marker width and tops out at 10 once the marker reaches 7
                // wide. A cellWidth of 10 gives a marker 5 wide, which yields 10 * min(5/14*2, 1)
                // ≈ 7.1.
                float width = 10 * Mathf.Min(rect.sizeDelta.x / 14f * 2f, 1f);
                rect1.sizeDelta = rect1.sizeDelta.WithX(width);
                // Without a linked floating text, the visibility and icon color are left as they
                // were.
                if (_levelEvent != null)
                {
                    // Visibility follows the parent floating text's showChildren flag.
                    visible = _levelEvent.showChildren;
                    icon.color = _levelEvent.color.ToColor();
                    rect.anchoredPosition = pos;
                }
            }
            else if (levelEvent is LevelEvent_Comment)
            {
                if (levelEvent.tab == Tab.Sprites)
                {
                    // On the Sprites tab, SetPosWithSpriteTarget runs after the row-based
                    // placement above.
                    SetPosWithSpriteTarget();
                }

                // Comments tint the control's image rather than the icon; inactive comments turn
                // gray, and the image's current alpha is kept.
                initialColor = (levelEvent as LevelEvent_Comment).color.ToColor();
                image.color = (levelEvent.active ? initialColor : Color.gray).WithAlpha(image.color.a);
            }
            else
            {
                icon.color = Color.white;
            }

            // Fringe cases that need to show an array of icons or an entirely different sprite
            if (levelEvent is LevelEvent_FlipScreen)
            {
                LevelEvent_FlipScreen _levelEvent = (levelEvent as LevelEvent_FlipScreen);
                // flip[0] and flip[1] choose the sprite suffix: both true gives Diagonal, only the
                // first gives Horizontal, only the second gives Vertical, and neither gives None.
                if (_levelEvent.flip[0] && _levelEvent.flip[1])
                {
                    icon.sprite = GetIconFromName($"{levelEvent.name}Diagonal");
                }
                else if (_levelEvent.flip[0] && !_levelEvent.flip[1])
                {
                    icon.sprite = GetIconFromName($"{levelEvent.name}Horizontal");
                }
                else if (!_levelEvent.flip[0] && _levelEvent.flip[1])
                {
                    icon.sprite = GetIconFromName($"{levelEvent.name}Vertical");
                }
                else
                {
                    icon.sprite = GetIconFromName($"{levelEvent.name}None");
                }
            }

            else
            {
                // All other event types get the default sprite back on each update.
                icon.sprite = iconSprite;
            }

            // Runs last so the duration bar reflects the final size and the current selection
            // state.
            UpdateDurationBar(selected);
        }

        /// <summary>
        /// Floating text and advance text events select their linked events by id, and a sound
        /// plays first; double-clicking any other event type does nothing here.
        /// </summary>
        public override void OnDoubleClick()
        {
            if (levelEvent is LevelEvent_FloatingText)
            {
                LevelEvent_FloatingText _levelEvent = (LevelEvent_FloatingText)levelEvent;
                scrConductor.PlayImmediately("sndEditorEventSelectMultiple", mixerGroup: RDUtils.GetMixerGroup("LevelEditorActive"));

                foreach (LevelEventControl_Base eventControl in editor.eventControls_actions)
                {
                    // A floating text adds every advance text with its id to the selection.
                    if (eventControl.levelEvent is LevelEvent_AdvanceText && (eventControl.levelEvent as LevelEvent_AdvanceText).id == _levelEvent.id)
                    {
                        editor.AddEventControlToSelection(eventControl);
                    }
                }
            }
            else if (levelEvent is LevelEvent_AdvanceText)
            {
                LevelEvent_AdvanceText _levelEvent = (LevelEvent_AdvanceText)levelEvent;

                scrConductor.PlayImmediately("sndEditorEventSelectMultiple", mixerGroup: RDUtils.GetMixerGroup("LevelEditorActive"));

                foreach (LevelEventControl_Base eventControl in editor.eventControls_actions)
                {
                    // An advance text skips itself and adds its sibling advance texts and its
                    // parent floating text.
                    if (eventControl == this)
                        continue;
                    if (eventControl.levelEvent is LevelEvent_AdvanceText)
                    {
                        if ((eventControl.levelEvent as LevelEvent_AdvanceText).id == _levelEvent.id)
                        {
                            editor.AddEventControlToSelection(eventControl);
                        }
                    }
                    else if (eventControl.levelEvent is LevelEvent_FloatingText && (eventControl.levelEvent as LevelEvent_FloatingText).id == _levelEvent.id)
                    {
                        editor.AddEventControlToSelection(eventControl);
                    }
                }
            }
        }

        public override void ShowAsSelected(bool notBeingActuallySelected = false)
        {
            // Defers entirely to the base class.
            base.ShowAsSelected(notBeingActuallySelected);
        }

        public override void ShowAsDeselected()
        {
            // Defers entirely to the base class.
            base.ShowAsDeselected();
        }

        private void Update()
        {
        }
    }
}
