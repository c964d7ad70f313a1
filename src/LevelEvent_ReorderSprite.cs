/*
 * Moves a custom sprite into another room's sprite container and/or changes its sorting layer and
 * its order within that layer. A null field leaves that aspect unchanged. The order is computed
 * after the layer is set, so the layer decides the sign of the depth.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using Newtonsoft.Json; using Velvarex; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10, false)]
/// <summary>
/// Change a sprite's sorting order and/or room.
/// </summary>
public class LevelEvent_ReorderSprite : LevelEvent_Base
{
	[JsonProperty("", "", "editor.ReorderRow.newRoom")]
	[EnumInfo(true)]
	public RoomSelectType? newRoom { get; set; } = RoomSelectType.Room1;

	[JsonProperty("")]
	public int? depth { get; set; } = 0;

	[JsonProperty("")]
	[Dropdown(new string[] { "Default", "Background", "Foreground" }), Off]
	public RDSortingLayer? sortingLayerName { get; set; } = RDSortingLayer.Default;

	public override void Run()
	{
		RunOnBeat(() =>
		{
			// If the target sprite does not exist, nothing happens.
			if (!level.sprites.ContainsKey(target)) return;
			CustomSprite sprite = level.sprites[target];
			if (newRoom != null)
			{
				int nextRoom = (int)newRoom;
				sprite.transform.SetParent(game.rooms[nextRoom].spriteContainer, false);
			}
			if (sortingLayerName != null)
			{
				string sortingLayer = sortingLayerName.Value == RDSortingLayer.Background
					? "Background"
					: sortingLayerName.Value == RDSortingLayer.Foreground
						? "Foreground"
						: "Default";
				sprite.renderer.sortingLayerName = sortingLayer;
			}
			if (depth != null)
			{
				// In the Default layer the depth is negated. For example, depth 3 gives
				// sortingOrder -3 in Default but 3 in Background or Foreground.
				int sortOrder = sprite.renderer.sortingLayerName == "Default" ? -depth.Value : depth.Value;
				sprite.renderer.sortingOrder = sortOrder;
			}
		});
	}

	public override string GetTooltipText()
	{
		List<string> textList = new List<string>();

		if (newRoom != null)
		{
			textList.Add(RDString.GetEnumValue(newRoom.Value));
		}
		if (depth != null)
		{
			textList.Add($"{RDString.Get("editor.depth")}: {depth}");
		}

		// The tooltip lists the room and the depth, one per line, and is empty when both are null.
		return string.Join('\n', textList);
	}
}
}
