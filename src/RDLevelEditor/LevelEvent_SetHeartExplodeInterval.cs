/*
 * Level event that sets the level's heart explode type and its interval in beats when it runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor;

[LevelEventInfo(LevelEventExecutionTime.OnPrebar, -1, RoomsUsage.NotUsed, true, true, true, false, -10, true)]
public class LevelEvent_SetHeartExplodeInterval : LevelEvent_Base
{
	[JsonProperty("")]
	[Dropdown(null, defaultOptions: true)]
	public HeartExplodeType intervalType { get; set; } = HeartExplodeType.GatherAndCeil;

	[JsonProperty("", "", null, "", false, true, "EnableIntervalIf")]
	[InputField("beats", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
	public float interval { get; set; } = 1f;

	/// <summary>
	/// The interval can be edited for every type except Disabled.
	/// </summary>
	public bool EnableIntervalIf()
	{
		return intervalType != HeartExplodeType.Disabled;
	}

	public override void Run()
	{
		// Writes straight into level state without waiting for the beat; the attribute schedules
		// the event in the prebar.
		LevelEvent_Base.level.heartExplodeType = intervalType;
		LevelEvent_Base.level.crotchetsToExplode = interval;
	}

	public override string GetTooltipText()
	{
		return string.Format("{0}: {1}", RDString.GetEnumValue(intervalType), interval);
	}
}
