/*
 * Only stores the pulse action, the hold and the custom pulse, and Run does nothing. The event
 * uses the FreeTimeBeat custom control, and customPulse is editable only when the action is
 * Custom.
 */
using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnPrebar, 0, RoomsUsage.NotUsed, true, true, true, false, 0, false)]
/// <summary>
/// Changes when the pulse lines make a sound on free time beats.
/// </summary>
public class LevelEvent_PulseFreeTimeBeat : LevelEvent_Base
{
	[JsonProperty("")]
	[ToggleGroup(true)]
	public PulseAction action { get; set; }

	[JsonProperty("")]
	public float hold { get; set; }

	[JsonProperty("", "", null, "", false, true, nameof(EnableCustomPulseIf))]
	[PulsePicker]
	public int customPulse { get; set; }

	public bool EnableCustomPulseIf() =>
		action == PulseAction.Custom;

	public override void Run() { }

	public override string CustomControlName() => "FreeTimeBeat";
}
}
