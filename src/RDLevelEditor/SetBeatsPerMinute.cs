using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace RDLevelEditor
{
    public class InspectorPanel_SetBeatsPerMinute : InspectorPanel
    {
        #if UNITY_EDITOR
        [TextArea(2, 5)]
        public string descriptionString;
        #endif
    }
    
    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, -9, RoomsUsage.NotUsed, true, true, true, false, -10, true)]
    public class LevelEvent_SetBeatsPerMinute : LevelEvent_Base
    {
        [JsonProperty][BPMCalculator][FloatInfo(1f, 1000f)]
        public float beatsPerMinute { get; set; } = 100;

        public override void Run()
        {
            if (RDUtils.WithinSmallMargin(beat, 1f))
            {
                conductor.SetBPM(beatsPerMinute);
            }
            conductor.AddBPMChange(beat-1f, beatsPerMinute);
        }
        
        public override string GetTooltipText()
        {
            return beatsPerMinute + " BPM";
        }
    }
}
