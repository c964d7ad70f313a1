/*
 * Sets the bar length in crotchets and the visual beat length multiplier on the conductor when
 * run.
 */
using System.Linq;
using ADOFAI;
using Newtonsoft.Json;
using RDTools;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnPrebar, 0, RoomsUsage.NotUsed, true, false, true, false, orderIndex: -10)]
    public class LevelEvent_SetCrotchetsPerBar : LevelEvent_Base
    {
        /// <summary>
        /// Defaults to 8; its declared range starts at 1.
        /// </summary>
        [LevelEventProperty(ShowProperty=true)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [IntInfo(1, int.MaxValue)]
        public int crotchetsPerBar { get; set; } = 8;

        /// <summary>
        /// Declared range is zero or more, defaulting to 1.
        /// </summary>
        [LevelEventProperty]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [FloatInfo(0f, Mathf.Infinity)]
        public float visualBeatMultiplier { get; set; } = 1f;
        
        public override void Run()
        {
            conductor.crotchetsPerBar = crotchetsPerBar;
            conductor.visualBeatLengthMultiplier = visualBeatMultiplier;
        }

        public override string GetTooltipText() {
            string tooltipText = RDString.Get("editor.SetCrotchetsPerBar.visualBeatMultiplier") + ": " + visualBeatMultiplier;
            // The bar length appears only from 10 up, as a line above the multiplier: 12 gives
            // "12/4".
            if (crotchetsPerBar >= 10) {
                tooltipText = string.Join('\n', crotchetsPerBar + "/4", tooltipText);
            }
            return tooltipText;
        }
    }
}
