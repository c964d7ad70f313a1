/*
 * Moves a row's character into another room and/or changes its sorting order, sorting layer or
 * position in the row order. A null field means that aspect is left unchanged. When the room or
 * the row order actually changes, the affected rooms reposition their rows and strips, either
 * instantly or animated, unless transition is None.
 */
using UnityEngine; using System; using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, 0, false)]
/// <summary>
/// Change a character's sorting order and/or room.
/// </summary>
public class LevelEvent_ReorderRow : LevelEvent_Base
{
	[JsonProperty("", "", null, "", false, true, nameof(EnableSortingOrderIf))]
	[Dropdown(new string[]
	{
		"Default",
		"Background",
		"Foreground",
	}), Off]
	public RDSortingLayer? sortingLayerName { get; set; } = RDSortingLayer.Default;

	[JsonProperty("")]
	[EnumInfo(true)]
	public RoomSelectType? newRoom { get; set; } = RoomSelectType.Room1;

	[JsonProperty("", "", null, "", false, true, nameof(EnableSortingOrderIf)), Off]
	public int? sortingOrder { get; set; } = 0;

	[JsonProperty(""), Off]
	[IntInfo(1, 16)]
	public int? order { get; set; } = 1;

	[JsonProperty("")]
	[ToggleGroup(false)]
	public CharacterReorderType transition { get; set; }

	/// <summary>
	/// The sortingOrder and sortingLayerName fields are enabled only in dev mode.
	/// </summary>
	public static bool EnableSortingOrderIf() => RDBase.isDev;

	public override void Run()
	{
		RunOnBeat(() =>
		{
			Row row = level.rows[this.row];
			RowEntity rowEnt = row.ent;
			bool changed = false;
			// The old room is captured before row.room is overwritten, so that room can still be
			// repositioned afterwards.
			int prevRoom = row.room;
			int nextRoom = -1;
			if (newRoom != null)
			{
				nextRoom = (int)newRoom;
				row.room = nextRoom;
				rowEnt.transform.SetParent(game.rooms[nextRoom].rowContainer, false);
				changed = true;
			}
			if (sortingOrder != null)
			{
				rowEnt.SetSortOrder(sortingOrder.Value);
			}
			if (sortingLayerName != null)
			{
				string sortingLayer = sortingLayerName.Value == RDSortingLayer.Background
					? "Background"
					: sortingLayerName.Value == RDSortingLayer.Foreground
						? "Foreground"
						: "Default";
				rowEnt.SetSortLayer(sortingLayer);
			}
			if (order != null)
			{
				// An explicit sortingOrder takes priority, and order is applied only when
				// sortingOrder is null.
				if (sortingOrder == null)
				{
					// order=1 -> sibling index=0
					int prevIndex = rowEnt.sortDepth;
					int nextIndex = order.Value - 1;
					rowEnt.transform.SetSiblingIndex(nextIndex);
					// Nothing changes when the row is already at the target depth, so rowSortOrder
					// is left untouched.
					if (prevIndex != nextIndex)
					{
						// since this loop won't run for rows without an ent, we can set the sort order of only rows with an ent
						game.rowSortOrder.Remove(this.row);
						// Removing and reinserting moves this row to nextIndex in the shared row
						// order list.
						game.rowSortOrder.Insert(nextIndex, this.row);
						int i = 0;

						// Sort orders are renumbered from 0, and only rows with an ent are
						// counted. For example, with list [2, 0, 1] where row 0 has no ent, row 2
						// gets 0 and row 1 gets 1.
						foreach (int row_ in game.rowSortOrder)
						{
							if (level.rows[row_].ent)
							{
								level.rows[row_].ent.SetSortOrder(i, false);
								i++;
							}
						}
						changed = true;
					}
				}
			}
			// Changing only the sorting order or the sorting layer leaves changed false, so no
			// repositioning happens.
			if (changed && transition != CharacterReorderType.None)
			{
				game.rooms[prevRoom].RepositionRowsAndStrips(transition == CharacterReorderType.Instant);
				// nextRoom stays -1 when no room was set, and then only the previous room is
				// repositioned.
				if (nextRoom >= 0)
				{
					game.rooms[nextRoom].RepositionRowsAndStrips(transition == CharacterReorderType.Instant);
				}
			}
		});
	}

	public override string GetTooltipText()
	{
		// An out-of-range row index gives an empty tooltip.
		if (row >= editor.rowsData.Count || row < 0) return string.Empty;

		string rowText = editor.rowsData[row].GetRowString();
		List<string> textList = new List<string>()
		{
			rowText
		};

		if (newRoom != null)
		{
			textList.Add(RDString.GetEnumValue(newRoom.Value));
		}
		if (order != null)
		{
			textList.Add($"{RDString.Get("editor.ReorderRow.order")} {order}");
		}

		// The tooltip shows the row text, then the room, then the order, one per line, and leaves
		// out any that are null.
		return string.Join('\n', textList);
	}
}
}
