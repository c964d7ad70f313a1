/*
 * Level event that, at its beat, lets only the window whose index matches the event's row render
 * UI.
 */
using UnityEngine;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed)]
public class LevelEvent_SetMainWindow : LevelEvent_Base
{
	/// <summary>
	/// The chosen window is the event's y value.
	/// </summary>
	public int window => y;

	[JsonProperty("")]
	[Description("editor.SetMainWindow.description", 42, 16, TextAnchor.MiddleCenter)]
	public bool description => false;

	public override void Run()
	{
		RunOnBeat(delegate
		{
			WindowChoreographer windowChoreographer = game.windowChoreographer;
			if (windowChoreographer != null)
			{
				foreach (WindowDancer dancer in windowChoreographer.dancers)
				{
					int index = dancer.window.index;
					// Every other window has UI rendering turned off; without a choreographer
					// nothing changes.
					dancer.window.shouldRenderUI = index == window;
				}
			}
		});
	}
}
