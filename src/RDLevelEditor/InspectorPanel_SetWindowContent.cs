/*
 * Fills the room dropdown of the window-content inspector with four labels, "editor.roomIndex"
 * with [index] replaced by 1 to 4. They are built once in `Awake` and applied again on each
 * refresh; option 0 stands for the first room.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_SetWindowContent : InspectorPanel
	{
		private string[] roomList;
		
		private void Awake()
		{
			base.Awake();
		    
			List<string> roomList = new List<string>();
			for (int i = 0; i < 4; i++)
			{
				string option = RDString.Get("editor.roomIndex").Replace("[index]", (i + 1).ToString());
				roomList.Add(option);
			}
			this.roomList = roomList.ToArray();
		}

		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			foreach (Property prop in properties)
			{
				if (prop.name == "roomIndex")
				{
					PropertyControl_Dropdown control = (PropertyControl_Dropdown)prop.control;

					control.SetDropdownOptions(roomList, false);
				}
				
				prop.UpdateUI(levelEvent);
			}
		}
	}
}
