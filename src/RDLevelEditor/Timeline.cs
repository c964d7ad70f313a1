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
		public List<tlBookmark> bookmarks = new List<tlBookmark>();
		public int cellWidth;
		public float cellHeight;
		public int rowCellCount;
		public int usedRowCount;
		public float whereToGo;
		public bool followPlayhead;
		public bool mouseIsOnNumbers;

		public Vector2Int cellPointedByMouse => throw new NotImplementedException("gap");
		public Vector2 MousePositionOnTimeline => throw new NotImplementedException("gap");
		public bool IsMousePointerCloserToCellOnRight => throw new NotImplementedException("gap");

		public static BarAndBeat GetBarAndBeatWithColumn(float column, List<LevelEvent_SetCrotchetsPerBar> cpbEvents)
		{
			throw new NotImplementedException("gap");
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
			throw new NotImplementedException("gap");
		}

		public float GetPosXFromBarAndBeat(BarAndBeat barAndBeat, bool clamp = true)
		{
			throw new NotImplementedException("gap");
		}

		public float GetPosYFromRowIndex(int rowIndex)
		{
			throw new NotImplementedException("gap");
		}

		public BarAndBeat FixBarAndBeat(BarAndBeat barAndBeat)
		{
			throw new NotImplementedException("gap");
		}

		public LevelEvent_SetRowXs GetClosestSetBeatModifiersEventWithRow(int row, BarAndBeat barAndBeat)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateUI(bool updateRows)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateMaxUsedY()
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateClassicControlsForRow(int row)
		{
			throw new NotImplementedException("gap");
		}

		public void CycleExpanded(bool playSound)
		{
			throw new NotImplementedException("gap");
		}

		public void UnfollowPlayhead()
		{
			followPlayhead = false;
		}

		public void AddBookmark(float posX)
		{
			throw new NotImplementedException("gap");
		}

		public void ClearBookmarks()
		{
			throw new NotImplementedException("gap");
		}
	}
}
