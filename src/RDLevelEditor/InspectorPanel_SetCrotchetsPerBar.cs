/*
 * Saves set-crotchets-per-bar properties, then redraws the timeline with them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_SetCrotchetsPerBar : InspectorPanel
	{
		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			base.SaveProperties(levelEvent);
			timeline.UpdateUI(true);
		}
	}
}
