/*
 * Overrides SaveProperties so that each entry in the inherited properties list writes its value
 * into the given level event, in two consecutive passes over the list.
 */
using RDTools;
using Exception = System.Exception;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_Tile : InspectorPanel
	{
		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			foreach (var property in properties)
			{
				property.Save(levelEvent);
			}

			foreach (var property in properties)
			{
				property.Save(levelEvent);
			}
		}
	}
}
