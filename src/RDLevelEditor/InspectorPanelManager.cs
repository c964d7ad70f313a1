using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanelManager : MonoBehaviour
	{
		public GameObject[] eventListPanels;
		public GameObject blankPanel;

		public T Get<T>() where T : InspectorPanel
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateContentHeight(RectTransform panel)
		{
			throw new NotImplementedException("gap");
		}

		/// <summary>
		/// The blank panel shows while nothing is selected.
		/// </summary>
		public void UpdateBlankPanel(bool force = false)
		{
			blankPanel.SetActive(scnEditor.instance.selectedControl == null);
		}
	}
}
