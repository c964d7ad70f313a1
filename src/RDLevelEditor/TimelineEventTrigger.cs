/*
 * Turns pointer input on the level editor timeline into edits. A left click on the bar numbers
 * scrubs to that bar. A left click on a lane creates an event at the clicked bar and beat: on the
 * Rows tab a beat event whose type follows the row type, and on other tabs a control from the
 * current tab section. A right click on the numbers adds, recolors or removes a bookmark at a cell
 * edge, and a right click elsewhere deselects everything. A right drag deletes each active control
 * the pointer passes over; OnBeginDrag saves state and raises editor.changingState, and OnEndDrag
 * lowers it again.
 */
using System;
using System.Collections.Generic;
using Rewired;
using DG.Tweening;
using RDTools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RDLevelEditor
{
	public class TimelineEventTrigger : RDEventTrigger, IScrollHandler
	{
		public override void OnPointerClick(PointerEventData data)
		{
			// Clicks that arrive while isDragging is set are ignored, so finishing a drag does not
			// also create, scrub or deselect.
			if (isDragging)
				return;

			var mousePos = timeline.cellPointedByMouse;

			// cellPos is the left edge of the pointed cell in timeline units, e.g. cell x 5 with
			// cellWidth 20 gives 100; it is used both for the bar and beat lookup and to match
			// bookmark positions.
			int cellPos = timeline.cellWidth * mousePos.x;
			// A y of -1 from cellPointedByMouse, or mouseIsOnNumbers, counts as the numbers strip
			// above the lanes.
			bool clickOnNumbers = mousePos.y == -1 || timeline.mouseIsOnNumbers;

			//left click
			if (data.button == PointerEventData.InputButton.Left)
			{
				int actualY = mousePos.y;
				
				if (clickOnNumbers)
				{
					// Scrubbing always lands on beat 1 of the clicked bar, whatever beat was under
					// the pointer.
					var barAndBeat = timeline.GetBarAndBeatWithPosX(cellPos);
					var newPos = new BarAndBeat(barAndBeat.bar, 1);
					editor.ScrubToBar(newPos.bar, true);
					return;
				}

				//don't allow create events past height
				if (actualY > timeline.usedRowCount)
				{
					return;
				}

				//row left click
				var barAndBeat2 = timeline.GetBarAndBeatWithPosX(cellPos);

				int rowYPos = actualY;

				Tab currentTab = editor.currentTab;

				//rows timeline creation
				if (currentTab == Tab.Rows)
				{
					//tl Y => row index
					int rowIndex = RowHeader.GetRowDataIndex(actualY, rowsTab.pageIndex);

					// The row index comes from the lane plus the rows tab page, so a lane past the
					// last row gives an index with no entry and nothing is made.
					if (rowIndex >= editor.eventControls_rows.Count)
					{
						return;
					}

					RowType rowType = editor.rowsData[rowIndex].rowType;

					editor.lastUsedRow = rowIndex; //save selected row, in case you make more events

					LevelEvent_Base levelEvent;

					// Only oneshot and classic rows get a beat event; any other row type logs a
					// warning and leaves levelEvent null, so the block below is skipped.
					switch (rowType)
					{
						case RowType.Oneshot:
							levelEvent = new LevelEvent_AddOneshotBeat();
							break;
						case RowType.Classic:
							levelEvent = new LevelEvent_AddClassicBeat();
							break;

						default:
							levelEvent = null;

							Debug.LogWarning("We don't yet support " + rowType + " row type");

							break;
					}

					if (levelEvent != null)
					{
						levelEvent.OnCreate();

						levelEvent.row = rowIndex;
						levelEvent.barAndBeat = barAndBeat2;

						LevelEventControl_Base control = editor.CreateEventControl(levelEvent, editor.currentTab);

						//copy values from selected event if possible
						LevelEventControl_Base selectedControl = editor.selectedControl;

						// Settings are copied only when the selected event has exactly the same
						// type; for a oneshot beat, CapXPosForPositiveFreezeBurnCueTime is then
						// run on the result.
						if (selectedControl != null && selectedControl.levelEvent.GetType() == levelEvent.GetType())
						{
							control.levelEvent.CopyFromInternal(selectedControl.levelEvent);

							if (levelEvent is LevelEvent_AddOneshotBeat)
							{
								(levelEvent as LevelEvent_AddOneshotBeat).CapXPosForPositiveFreezeBurnCueTime();
							}
						}

						editor.SelectEventControl(control);

						control.UpdateUI();

						scrConductor.PlayImmediately("sndEditorEventCreate", 1, RDUtils.GetMixerGroup("LevelEditorActive"));

						// y is taken from the new control's visualRowIndex, so it follows the lane
						// the control is drawn on, not the raw clicked lane.
						levelEvent.y = control.visualRowIndex;
					}

					return;
				}

				//timeline control creation
				int tlRow = rowYPos;

				//can't create events on the clap lanes
				if ((currentTab == Tab.Rooms || currentTab == Tab.Windows) && tlRow >= 4)
				{
					return;
				}

				if (currentTab == Tab.Sprites)
				{
					// Sprite lanes map to sprite data through the sprites tab page; the same index
					// is computed again below to set the new event's row.
					int spriteIndex = SpriteHeader.GetSpriteDataIndex(tlRow, spritesTab.pageIndex);

					//no sprites created
					if (editor.spritesData == null || editor.spritesData.Count == 0 || spriteIndex >= editor.spritesData.Count)
					{
						RDBaseDllDummy.printem("no sprites or index is too high!");
						
						return;
					}

					// lastUsedSprite stores the sprite's spriteId, not its index in spritesData.
					editor.lastUsedSprite = editor.spritesData[spriteIndex].spriteId;
				}
				
				// The new control's bar, beat and lane are set before it is added and selected, so
				// UpdateUI draws it at the clicked cell.
				var newEventGO = editor.currentTabSection.GetNewControl();
				LevelEventControl_Base newControl = newEventGO.GetComponent<LevelEventControl_Base>();
				newControl.levelEvent.barAndBeat = barAndBeat2;
				newControl.levelEvent.y = actualY;
				if (currentTab == Tab.Sprites)
				{
					int spriteIndex = SpriteHeader.GetSpriteDataIndex(tlRow, spritesTab.pageIndex);

					newControl.levelEvent.row = spriteIndex;
				}

				var oldTab = editor.currentTab;
				// The control is added under the tab current at the click, then selected and
				// redrawn, and the timeline's max used y is refreshed afterwards.
				editor.AddNewEventControl(newControl, oldTab);
				editor.SelectEventControl(newControl);
				newControl.UpdateUI();
				timeline.UpdateMaxUsedY();
				scrConductor.PlayImmediately("sndEditorEventCreate", 1, RDUtils.GetMixerGroup("LevelEditorActive"));

				if (currentTab == Tab.Actions)
				{
					// Panel 2 of eventListPanels is read here; only when exactly one of its events
					// is selected does the new control take that event's type.
					var actActionSpe = editor.inspectorPanelManager.eventListPanels[2].GetComponent<SelectLevelEventPanel>().events.FindAll(levelEvent => levelEvent.selected);

					if (actActionSpe.Count == 1)
					{
						editor.SetLevelEventControlType(actActionSpe[0].type);
					}
				}
				else if (currentTab == Tab.Windows)
				{
					// On the Windows tab the clicked lane number becomes the event's single room.
					newControl.levelEvent.rooms = new int[] { rowYPos };
				}
			}
			else if (data.button == PointerEventData.InputButton.Right) //right click (place bookmark marker, delete that same bookmark)
			{
				if (clickOnNumbers)
				{
					using (new SaveStateScope(noChanges: true))
					{
						// When the pointer is nearer the right edge of the cell, the bookmark uses
						// that edge, e.g. cellPos 100 with width 20 becomes 120.
						if (timeline.IsMousePointerCloserToCellOnRight)
						{
							cellPos += cellWidth;
						}

						RDBaseDllDummy.printes("set bookmark at: " + cellPos);

						//delete bookmark if it exists
						tlBookmark foundBookmark = null;

						foreach (tlBookmark bookmark in timeline.bookmarks)
						{
							// Bookmarks are matched by exact anchored x, so only one placed at
							// this same cell edge is found.
							if (bookmark.rt.anchoredPosition.x == cellPos)
							{
								foundBookmark = bookmark;
								break;
							}
						}

						//found bookmark; delete it
						if (foundBookmark != null)
						{
							// Shift cycles the found bookmark forward through its colors and
							// Control cycles it back; both return early, so the bookmark stays and
							// the timeline UpdateUI call below is skipped.
							if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
							{
								foundBookmark.GetComponent<tlBookmark>().NextColor();
								scrConductor.PlayImmediately("sndEditorBookmarkJump", 1, RDUtils.GetMixerGroup("LevelEditorActive"));
								return;
							}
							if (RDEditorUtils.ControlIsPressed())
							{
								foundBookmark.GetComponent<tlBookmark>().PreviousColor();
								scrConductor.PlayImmediately("sndEditorBookmarkJump", 1, RDUtils.GetMixerGroup("LevelEditorActive"));
								return;
							}

							GameObject go = foundBookmark.gameObject;

							// The bookmark leaves the list and its separate line object is
							// destroyed before its own GameObject, since the line was instantiated
							// under another container.
							timeline.bookmarks.Remove(foundBookmark);

							foundBookmark.DestroyLine();

							UnityEngine.Object.Destroy(go);

							scrConductor.PlayImmediately("sndEditorBookmarkDelete", 1, RDUtils.GetMixerGroup("LevelEditorActive"));
						}
						//no bookmark found; create it
						else
						{
							timeline.AddBookmark(cellPos);

							scrConductor.PlayImmediately("sndEditorBookmarkCreate", 1, RDUtils.GetMixerGroup("LevelEditorActive"));
						}

						timeline.UpdateUI(false);
					}
				}
				//right clicking anywhere else deselects stuff
				else
				{
					editor.DeselectAllEventControls();
				}
			}
		}

		//deleting
		public override void OnBeginDrag(PointerEventData data)
		{
			base.OnBeginDrag(data);
			
			//stop following the playhead
			timeline.UnfollowPlayhead();

			//delete if mouse button is right, dragging was started inside the box
			if (data.button == PointerEventData.InputButton.Right)
			{
				// State is saved once when the right drag starts, not per deleted control;
				// changingState stays raised until OnEndDrag.
				editor.SaveState();

				editor.changingState++;
			}
		}

		public override void OnDrag(PointerEventData data)
		{
			base.OnDrag(data);
			
			//delete if mouse button is right, dragging was started inside the box
			if (data.button == PointerEventData.InputButton.Right)
			{
				Vector2 mousePos = timeline.MousePositionOnTimeline;

				List<LevelEventControl_Base> controlsToDelete = new List<LevelEventControl_Base>();

				// Each active child of the tab container is hit-tested with negated anchored y,
				// e.g. a control at (40,-28) sized (60,14) is hit for pointer x 40 to 100 and y 28
				// to 42.
				foreach (Transform control in editor.currentTabSection.containerTransform)
				{
					if (!control.gameObject.activeSelf)
						continue;

					RectTransform rt = control.GetComponent<RectTransform>();
					Vector2 pos = rt.anchoredPosition;
					Vector2 delta = rt.sizeDelta;

					//if within control area
					if (mousePos.x >= pos.x && mousePos.x <= pos.x + delta.x && mousePos.y >= -pos.y && mousePos.y <= -pos.y + delta.y)
					{
						controlsToDelete.Add(control.GetComponent<LevelEventControl_Base>());
					}
				}

				if (controlsToDelete.Count > 0)
				{
					// Hits are gathered first and deleted after the loop, so the container is not
					// changed while it is being enumerated.
					editor.DeleteEventControlsFromList(controlsToDelete);

					//blorp sound
					scrConductor.PlayImmediately("sndEditorEventDelete", 1, RDUtils.GetMixerGroup("LevelEditorActive"));
				}
			}
		}

		public override void OnEndDrag(PointerEventData data)
		{
			base.OnEndDrag(data);
			
			//right-drag deleting has ended
			if (data.button == PointerEventData.InputButton.Right)
			{
				editor.changingState--;
			}
		}

		public void OnScroll(PointerEventData data)
		{
			//if they're not changing the width of the cells

			if (!Input.GetKey(KeyCode.LeftShift))
			{
				// Only left shift is checked, so scrolling with right shift still unfollows the
				// playhead.
				timeline.UnfollowPlayhead();
			}
		}
		
		public override void OnPointerEnter(PointerEventData data)
		{
			base.OnPointerEnter(data);
		}

		public override void OnPointerExit(PointerEventData data)
		{
			base.OnPointerExit(data);
		}
	}
}
