using UnityEngine; using System; using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
/// <summary>
/// Changes the visual order of rooms, making specific rooms appear on top of other rooms.<br/>
/// 
/// Keep in mind that this doesn't change the rooms' actual indexes. Assuming normal order (0, 1, 2, 3),
/// if you make rooms 2-3 appear on top (2, 3, 0, 1), you still need to use
/// index 2 and 3 for callbacks while standing on room 0 and 1, and vice versa.
/// </summary>
public class LevelEvent_ReorderRooms : LevelEvent_Base
{
	[JsonProperty("")]
	[ReorderRooms]
	public int[] order { get; set; } = new int[] { 52, 53, 54, 55 };

	public override void Run()
	{
		RunOnBeat(() =>
		{
			// 4, 3, 2, 1
			for (int i = 0; i < order.Length; i++)
			{
				// The first entry gets the highest sorting order (4) and so draws on top; e.g.
				// order {2,3,0,1} gives room 2 order 4 and room 1 order 1.
				int sortOrder = 4 - i;
				int room = order[i];
				game.rooms[room].renderQuad.GetComponent<Renderer>().sortingOrder = sortOrder;
			}
		});
	}

	public override string CustomControlName() => "ShowRooms";
}
}
