/*
 * Holds a list of level events. ShowAllEvents stores their count in lastSelectedEventsNumber,
 * which is 0 when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	public class SelectLevelEventPanel : MonoBehaviour
	{
		public List<LevelEvent_Base> events = new List<LevelEvent_Base>();
		public int lastSelectedEventsNumber;

		public void ShowAllEvents()
		{
			lastSelectedEventsNumber = events.Count;
		}
	}
}
