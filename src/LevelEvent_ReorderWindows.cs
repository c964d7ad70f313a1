/*
 * At the event's beat, assigns the order array as the window choreographer's z-order. Nothing is
 * scheduled if there is no choreographer.
 */
using System; using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
/// <summary>
/// Reorders windows to appear on top of other windows
/// </summary>
public class LevelEvent_ReorderWindows : LevelEvent_Base
{
	[JsonProperty("")]
	[ReorderRooms(true)]
	public int[] order { get; set; } = new int[] { 52, 53, 54, 55 };

	public override void Run()
	{
		if (game.windowChoreographer == null) return;
		RunOnBeat(() =>
		{
			game.windowChoreographer.zOrder = order;
		});
	}
}
}
