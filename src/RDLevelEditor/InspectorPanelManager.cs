using System;
using System.Linq;
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanelManager : MonoBehaviour
	{
		public GameObject[] eventListPanels;
		public GameObject blankPanel;
		public Property propertyPrefab;
		public RectTransform content;

		public T Get<T>() where T : InspectorPanel
		{
			return GetComponentsInChildren<T>(true).First(panel => panel.GetType() == typeof(T));
		}

		/// <summary>
		/// The panel named after the event type.
		/// </summary>
		public InspectorPanel Get(LevelEventType type)
		{
			return transform.Find(type.ToString()).GetComponent<InspectorPanel>();
		}

		public void UpdateContentHeight(RectTransform panel)
		{
			content.sizeDelta = new Vector2(content.sizeDelta.x, panel.sizeDelta.y);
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
