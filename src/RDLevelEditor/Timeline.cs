using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	public class Timeline : RDEditorBase
	{
		public RectTransform rectTransform;
		public RectTransform scrollviewContent;
		public Transform scrollbarLinesContainer;
		public GameObject bookmarkLinePrefab;
		public GameObject bookmarkPrefab;
		public Transform bookmarksContainer;
		public List<tlBookmark> bookmarks = new List<tlBookmark>();
		public int cellWidth;
		public float cellHeight;
		public int rowCellCount;
		public int usedRowCount;
		public float whereToGo;
		public bool followPlayhead;
		public bool mouseIsOnNumbers;
		public bool expanded;
		int collapsedRowCellCount;

		/// <summary>
		/// The cell under the pointer: x a column from the content's left, y a lane from the top; -1 on the bar numbers above the lanes.
		/// </summary>
		public Vector2Int cellPointedByMouse
		{
			get
			{
				Vector2 pos = MousePositionOnTimeline;
				return new Vector2Int(Mathf.FloorToInt(pos.x / cellWidth), Mathf.Max(-1, Mathf.FloorToInt(pos.y / cellHeight)));
			}
		}

		/// <summary>
		/// The pointer from the scroll content's top left corner, y growing downwards.
		/// </summary>
		public Vector2 MousePositionOnTimeline
		{
			get
			{
				Vector3 origin = scrollviewContent.position;
				return new Vector2(Input.mousePosition.x - origin.x, origin.y - Input.mousePosition.y);
			}
		}

		public bool IsMousePointerCloserToCellOnRight => MousePositionOnTimeline.x - cellPointedByMouse.x * cellWidth > cellWidth / 2f;

		List<LevelEvent_SetCrotchetsPerBar> cpbEvents => editor.eventControls.Select(c => c.levelEvent).OfType<LevelEvent_SetCrotchetsPerBar>().ToList();

		public static BarAndBeat GetBarAndBeatWithColumn(float column, List<LevelEvent_SetCrotchetsPerBar> cpbEvents)
		{
			int bar = 1;
			for (int crotchets; column >= (crotchets = cpbEvents.Where(e => e.bar <= bar).OrderBy(e => e.bar).LastOrDefault()?.crotchetsPerBar ?? LevelBase.DefaultCrotchetsPerBar); bar++)
			{
				column -= crotchets;
			}
			return new BarAndBeat(bar, column + 1f);
		}

		/// <summary>
		/// Beats from bar 1 beat 1, each bar as long as the last SetCrotchetsPerBar at or before it says.
		/// </summary>
		public static float GetColumnFromBarAndBeat(BarAndBeat barAndBeat, List<LevelEvent_SetCrotchetsPerBar> cpbEvents, bool clamp)
		{
			int CrotchetsAt(int bar) => cpbEvents.Where(e => e.bar <= bar).OrderBy(e => e.bar).LastOrDefault()?.crotchetsPerBar ?? LevelBase.DefaultCrotchetsPerBar;
			float column = barAndBeat.beat - 1f;
			if (clamp)
			{
				column = Mathf.Clamp(column, 0f, CrotchetsAt(barAndBeat.bar));
			}
			for (int bar = 1; bar < barAndBeat.bar; bar++)
			{
				column += CrotchetsAt(bar);
			}
			return column;
		}

		public BarAndBeat GetBarAndBeatWithPosX(float posX, List<LevelEvent_SetCrotchetsPerBar> cpbEvents = null, float offset = 0f)
		{
			return GetBarAndBeatWithColumn(Mathf.Max(0f, posX / cellWidth + offset), cpbEvents ?? this.cpbEvents);
		}

		public float GetPosXFromBarAndBeat(BarAndBeat barAndBeat, bool clamp = true)
		{
			return GetColumnFromBarAndBeat(barAndBeat, cpbEvents, clamp) * cellWidth;
		}

		public float GetPosYFromRowIndex(int rowIndex)
		{
			return -rowIndex * cellHeight;
		}

		/// <summary>
		/// Carries a beat past the bar's end (or before its start) into the next (or previous) bar; bar 0 when it falls before bar 1.
		/// </summary>
		public BarAndBeat FixBarAndBeat(BarAndBeat barAndBeat)
		{
			float column = GetColumnFromBarAndBeat(barAndBeat, cpbEvents, false);
			return column < 0f ? new BarAndBeat(0, 1f) : GetBarAndBeatWithColumn(column, cpbEvents);
		}

		/// <summary>
		/// The row's last SetRowXs at or before the bar and beat, the one whose beat modifiers hold there; null if none.
		/// </summary>
		public LevelEvent_SetRowXs GetClosestSetBeatModifiersEventWithRow(int row, BarAndBeat barAndBeat)
		{
			return editor.eventControls.Select(c => c.levelEvent).OfType<LevelEvent_SetRowXs>()
				.Where(e => e.row == row && (e.bar < barAndBeat.bar || e.bar == barAndBeat.bar && e.beat <= barAndBeat.beat))
				.OrderBy(e => e.sortOrder).LastOrDefault();
		}

		/// <summary>
		/// Sizes the grid to rowCellCount lanes under the bar numbers, redraws every event control and puts each bookmark's line under it.
		/// </summary>
		public void UpdateUI(bool updateRows)
		{
			RDUtils.SizeDeltaY((RectTransform)scrollviewContent.GetComponentInChildren<TimelineEventTrigger>().transform, cellHeight * (rowCellCount + 1));
			foreach (LevelEventControl_Base control in editor.eventControls)
			{
				control.UpdateUI();
			}
			foreach (tlBookmark bookmark in bookmarks)
			{
				bookmark.lineRect.anchoredPosition = new Vector2(bookmark.rt.anchoredPosition.x, 0f);
			}
			UpdateMaxUsedY();
		}

		/// <summary>
		/// The last lane an event can be made on: the last row or sprite of the page, or one past the lowest event of the tab.
		/// </summary>
		public void UpdateMaxUsedY()
		{
			TabSection section = editor.currentTabSection;
			switch (section.tab)
			{
				case Tab.Rows:
					usedRowCount = editor.rowsData.Count(r => r.room == section.pageIndex) - 1;
					break;
				case Tab.Sprites:
					usedRowCount = editor.spritesData.Count(s => s.room == section.pageIndex) - 1;
					break;
				default:
					usedRowCount = editor.eventControls.Where(c => c.tab == section.tab).Select(c => c.levelEvent.y + 1).DefaultIfEmpty(0).Max();
					break;
			}
		}

		public void UpdateClassicControlsForRow(int row)
		{
			foreach (LevelEventControl_Base control in editor.eventControls_rows[row])
			{
				if (control.levelEvent is LevelEvent_AddClassicBeat)
				{
					control.UpdateUI();
				}
			}
		}

		/// <summary>
		/// Switches the timeline between its height in the scene and one tall enough for every lane the tab uses.
		/// </summary>
		public void CycleExpanded(bool playSound)
		{
			if (collapsedRowCellCount == 0)
			{
				collapsedRowCellCount = rowCellCount;
			}
			expanded = !expanded;
			UpdateMaxUsedY();
			rowCellCount = expanded ? Mathf.Max(collapsedRowCellCount, usedRowCount + 1) : collapsedRowCellCount;
			UpdateUI(true);
			if (playSound)
			{
				LevelEditorPlaySound("sndEditorTogglePanelExpand", "LevelEditorTabClicks", 1f, RDUtils.PitchSemitonesToPercent(expanded ? 2 : -3));
			}
		}

		/// <summary>
		/// The scroll content goes to whereToGo, which keeps the playhead at the timeline's left edge while the editor plays and
		/// the timeline follows it.
		/// </summary>
		void LateUpdate()
		{
			if (followPlayhead && editor.isPlaying && conductor.barNumberUpdateOnBar >= 1)
			{
				whereToGo = -GetPosXFromBarAndBeat(new BarAndBeat(conductor.barNumberUpdateOnBar, conductor.currentBeat + 1f), false);
			}
			scrollviewContent.LocalMoveX(whereToGo);
		}

		public void UnfollowPlayhead()
		{
			followPlayhead = false;
		}

		public tlBookmark AddBookmark(float posX)
		{
			tlBookmark bookmark = Instantiate(bookmarkPrefab, bookmarksContainer).GetComponent<tlBookmark>();
			bookmark.rt.anchoredPosition = new Vector2(posX, 0f);
			bookmark.lineRect.anchoredPosition = new Vector2(posX, 0f);
			bookmarks.Add(bookmark);
			return bookmark;
		}

		public void ClearBookmarks()
		{
			foreach (tlBookmark bookmark in bookmarks)
			{
				bookmark.DestroyLine();
				Destroy(bookmark.gameObject);
			}
			bookmarks.Clear();
		}
	}
}
