/*
 * Changes a window's title at the event's beat. Rename replaces the title, Append adds text to it,
 * and Reset restores it. The window index is the event's y.
 */
using System; using System.Linq; using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
/// <summary>
/// Changes the title of a window.
/// </summary>
public class LevelEvent_RenameWindow : LevelEvent_Base
{
	[JsonProperty("")]
	[ToggleGroup(false)]
	public WindowNameAction action { get; set; }

	[JsonProperty("", "", null, "", false, true, nameof(EnableTextIf))]
	[InputField(null, UnityEngine.UI.InputField.LineType.SingleLine, 200, 14, false, true)]
	public string text { get; set; } = "";

	public int window => y;

	/// <summary>
	/// The text field is enabled for Rename and Append and disabled only for Reset.
	/// </summary>
	public bool EnableTextIf() => action != WindowNameAction.Reset;

	public override void Run()
	{
		// Without a window choreographer nothing is scheduled at all.
		if (game.windowChoreographer == null) return;
		RunOnBeat(() =>
		{
			Window w = game.windowChoreographer.dancers[window].window;
			printe($"setting name to window {window}, y {y}, tab {tab}");
			switch (action)
			{
				case WindowNameAction.Rename:
					w.SetTitle(text, false);
					break;
				case WindowNameAction.Reset:
					w.ResetTitle();
					break;
				case WindowNameAction.Append:
					w.SetTitle(text, true);
					break;
			}
		});
	}

	public override string GetTooltipText()
	{
		// Reset shows no tooltip, and Append is marked with a leading "+".
		if (action == WindowNameAction.Reset) return "";
		return (action == WindowNameAction.Append ? "+" : "") + text;
	}
}
}
