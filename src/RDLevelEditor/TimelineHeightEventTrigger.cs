/*
 * Resizes the timeline's row count by vertical drag and cycles its expanded state on click.
 * OnPointerDown records the mouse y and the row count, and each OnDrag sets rowCellCount to that
 * start plus one row per 14 units moved. A tick sound plays only when the stored count differs
 * from before that drag step, and a click that is part of a drag is ignored.
 */
using Rewired;
using DG.Tweening;
using RDTools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RDLevelEditor
{
	public class TimelineHeightEventTrigger : RDEventTrigger
	{
		float dragStartY;
		int dragStartRows;
		
		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);

			dragStartY = editor.mousePosition.y;
			dragStartRows = timeline.rowCellCount;
			scrConductor.PlayImmediately("sndSliderGrab", 1, RDUtils.GetMixerGroup("LevelEditorPassive"));
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);

			// Example: start y 100 and current y 135 give 35 / 14 = 2.5, which Mathf.RoundToInt
			// rounds to 2, so two rows are added.
			int dragDelta = Mathf.RoundToInt((editor.mousePosition.y - dragStartY) / 14f);
			int oldRowCellCount = timeline.rowCellCount;

			int newRowCellCount = dragStartRows + dragDelta;

			timeline.rowCellCount = newRowCellCount;
			timeline.UpdateUI(true);

			// Compared after the assignment and UpdateUI, so if the stored count ends up
			// unchanged, no tick plays.
			if (timeline.rowCellCount == oldRowCellCount)
            {
                return;
            }
			
			scrConductor.PlayImmediately("sndSliderTick", 1, RDUtils.GetMixerGroup("LevelEditorPassive"));
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			scrConductor.PlayImmediately("sndSliderRelease", 1, RDUtils.GetMixerGroup("LevelEditorPassive"));
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.dragging)
				return;

			base.OnPointerClick(eventData);

			timeline.CycleExpanded(true);
		}
	}
}
