/*
 * Ties one level event to its timeline widget. The control reads bar and beat through the event,
 * takes its sizes from the timeline's cells, and belongs to one of the editor's per-tab control
 * lists. UpdateUIInternal recomputes the event's lane from the editor's row and sprite data and
 * stores it in visualRowIndex. SetPosWithSpriteTarget turns visualRowIndex into a vertical
 * position, so UpdateUIInternal has to run first. A click hands the control to the editor for
 * selection, and selecting or deselecting switches the border and the duration bar together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class LevelEventControl_Base : RDEditorBase, IPointerClickHandler
	{
		public LevelEvent_Base levelEvent;
		public TabSection tabSection;
		public Image image;
		public GameObject border;
		public RectTransform durationBar;
		public Sprite iconSprite;
		public Sprite secondaryIconSprite;
		public Color initialColor;
		public bool selected;
		public bool visible = true;
		public int visualRowIndex;

		public int bar => levelEvent.bar;
		public float beat
		{
			get => levelEvent.beat;
			set => levelEvent.beat = value;
		}

		public Tab tab => levelEvent.tab;
		public int cellWidth => timeline.cellWidth;
		public float cellHeight => timeline.cellHeight;

		/// <summary>
		/// The editor's list of controls this control belongs to: its tab's, its row's or its sprite's.
		/// </summary>
		public List<LevelEventControl_Base> container
		{
			get
			{
				switch (tab)
				{
					case Tab.Song:
						return editor.eventControls_sounds;
					case Tab.Rows:
						// Row-tab controls are grouped per row, and the event's row number picks
						// the list.
						return editor.eventControls_rows[levelEvent.row];
					case Tab.Rooms:
						return editor.eventControls_rooms;
					case Tab.Windows:
						return editor.eventControls_windows;
					case Tab.Sprites:
						// A MakeSprite event defines the sprite, so its own row picks the list.
						// Other sprite events find the list through the index of the sprite whose
						// spriteId equals their target.
						int index = levelEvent.type == LevelEventType.MakeSprite ? levelEvent.row : editor.spritesData.FindIndex(s => s.spriteId == levelEvent.target);
						return editor.eventControls_sprites[index];
					default:
						return editor.eventControls_actions;
				}
			}
		}

		public void UpdateUI()
		{
			UpdateUIInternal();
		}

		/// <summary>
		/// Names the control after its event; on the Rows and Sprites tabs the event's lane is its row's or sprite's place in its room.
		/// </summary>
		public virtual void UpdateUIInternal()
		{
			gameObject.name = levelEvent.name;
			if (tab == Tab.Rows)
			{
				// The lane is recomputed on every refresh, so it follows the row's current order
				// within its room.
				levelEvent.y = editor.RowOrderInItsRoom(editor.rowsData[levelEvent.row]);
			}
			else if (tab == Tab.Sprites)
			{
				LevelEvent_MakeSprite sprite = editor.spritesData.Find(s => s.spriteId == levelEvent.target);
				if (sprite != null)
				{
					// Example: sprites A, B and C, where A and C share a room, and the target is
					// C. The filtered list is A, C, so y becomes 1. When no sprite has the target
					// id, y keeps its previous value.
					levelEvent.y = editor.spritesData.Where(s => s.room == sprite.room).ToList().IndexOf(sprite);
				}
			}
			visualRowIndex = levelEvent.y;
			// Controls whose visible flag is false are deactivated on every refresh.
			gameObject.SetActive(visible);
		}

		public virtual void ShowAsSelected(bool notBeingActuallySelected = false)
		{
			ShowBorders(true);
			UpdateDurationBar(true);
		}

		public virtual void ShowAsDeselected()
		{
			ShowBorders(false);
			UpdateDurationBar(false);
		}

		public virtual void OnDoubleClick()
		{
		}

		public void OnPointerClick(PointerEventData data)
		{
			editor.SelectEventControl(this);
		}

		public void ShowDataOnInspector()
		{
			levelEvent.inspectorPanel.Show(this);
		}

		public void ShowBorders(bool show)
		{
			border.SetActive(show);
		}

		/// <summary>
		/// An event with a duration shows a bar as long as its duration in beats while selected.
		/// </summary>
		public void UpdateDurationBar(bool selected)
		{
			// The property is looked up by name through reflection, so any event type with a
			// duration property gets a bar.
			object duration = levelEvent.GetType().GetProperty("duration")?.GetValue(levelEvent);
			// A missing property, a null value or a value that is not a float gives 0 beats, which
			// hides the bar.
			float beats = duration is float f ? f : 0f;
			durationBar.gameObject.SetActive(selected && beats > 0f);
			// Example: a duration of 2 beats with 20-pixel cells gives a bar 40 pixels wide and
			// one cell high. The size is set even while the bar is hidden.
			durationBar.sizeDelta = new Vector2(beats * cellWidth, cellHeight);
		}

		public void SetPosWithSpriteTarget()
		{
			RectTransform rect = GetComponent<RectTransform>();
			// Only the vertical position changes; x stays where it was. visualRowIndex must
			// already have been set by UpdateUIInternal.
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, timeline.GetPosYFromRowIndex(visualRowIndex));
		}

		public Sprite GetIconFromName(string name)
		{
			// Loads from the Resources folder under LevelEditor/Icons, with the name given without
			// an extension.
			return Resources.Load<Sprite>("LevelEditor/Icons/" + name);
		}
	}
}
