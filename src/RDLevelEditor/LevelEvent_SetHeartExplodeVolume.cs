/*
 * Level event that sets the heart explode volume multiplier from a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -1, RoomsUsage.NotUsed, true, false, true, false, -10, true)]
public class LevelEvent_SetHeartExplodeVolume : LevelEvent_Base
{
	[JsonProperty("")]
	[Description("editor.SetHeartExplodeVolume.description", 56, 16, TextAnchor.MiddleCenter)]
	public bool description => false;

	[JsonProperty("")]
	[InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
	[IntInfo(0, int.MaxValue)]
	public int volume { get; set; } = 60;

	public override void Run()
	{
		// Converts percent to a multiplier: the default 60 gives 0.6, and the field accepts 0 up
		// to int.MaxValue.
		LevelEvent_Base.level.heartExplodeMultiplier = ((float)volume) * 0.01f;
	}

	public override string GetTooltipText()
	{
		return $"{volume}%";
	}
}
