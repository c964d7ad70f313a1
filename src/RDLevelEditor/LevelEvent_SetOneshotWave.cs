/*
 * Level event that switches a row's oneshot wave shape and scales its size on its beat. Height and
 * width are whole percentages, converted to multipliers when the event runs. The tooltip lists the
 * shape and both percentages.
 */
namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, -1)]
    public class LevelEvent_SetOneshotWave : LevelEvent_Base
    {
        [JsonProperty("", "", null, "", false, true, null)]
        [Dropdown(new string[] { "BoomAndRush", "Ball", "Spring", "Spike", "SpikeHuge", "Single" }, true, null)]
        public WaveType waveType { get; set; }
        [JsonProperty("", "", null, "", false, true, null)]
        [InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public int height { get; set; } = 100;
        [JsonProperty("", "", null, "", false, true, null)]
        [InputField("%", UnityEngine.UI.InputField.LineType.SingleLine, 40, 14, false, false, null)]
        public int width { get; set; } = 100;

        public override void Run()
        {
            // The changes are deferred to the event's beat rather than applied when Run is called.
            RunOnBeat(delegate
            {
                RowEntity entity = level.rows[row].ent;
                // Rows without a spawned entity are skipped, so the event does nothing for them.
                if (entity == null) return;

                RowEntity rowEntity = entity;
                rowEntity.oneshotRowController.waveManager.waveType = waveType;
                // Percent becomes a multiplier: 100 gives 1.0, 150 gives 1.5, and 0 gives 0;
                // integer input avoids rounding issues in the division.
                rowEntity.oneshotRowController.waveHeightMultiplier = height / 100f;
                rowEntity.oneshotRowController.waveWidthMultiplier = width / 100f;
            });
        }

        public override string CustomControlName()
        {
            // Groups the event with row actions in the editor's control layout.
            return "RowAction";
        }

        public override string GetTooltipText()
        {
            // Produces three lines, for example the wave name, then "height 100%", then "width
            // 100%", using the localized labels.
            return $"{RDString.GetEnumValue<WaveType>(waveType)}" +
                $"\n{RDString.Get("editor.SetOneshotWave.height")} {height}%" +
                $"\n{RDString.Get("editor.SetOneshotWave.width")} {width}%";
        }
    }
}
