using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanelManager : MonoBehaviour
	{
		public GameObject[] eventListPanels;

		public T Get<T>() where T : InspectorPanel
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateContentHeight(RectTransform panel)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateBlankPanel(bool force = false)
		{
			throw new NotImplementedException("gap");
		}
	}
}
