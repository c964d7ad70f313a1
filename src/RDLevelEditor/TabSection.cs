using System;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// One tab of the editor: its timeline containers (one to a room on the Rows and Sprites tabs, shown a page at a time) and its default event.
	/// </summary>
	public class TabSection : RDEditorBase
	{
		public Tab tab;
		public Color color;
		public GameObject[] container;
		public Transform containerTransform;
		public int pageIndex;
		public string defaultControlName = "Action";
		public LevelEventType defaultEventType;

		void Start()
		{
			if (editor.currentTab != tab)
			{
				Hide(false);
			}
		}

		public void Show(bool animate)
		{
			for (int i = 0; i < container.Length; i++)
			{
				container[i].SetActive(container.Length == 1 || i == pageIndex);
			}
		}

		public void Hide(bool animate)
		{
			foreach (GameObject c in container)
			{
				c.SetActive(false);
			}
		}

		public string DefaultControlName()
		{
			return defaultControlName;
		}

		public GameObject GetNewControl()
		{
			using (new SaveStateScope())
			{
				var levelEvent = (LevelEvent_Base)Activator.CreateInstance(Type.GetType("RDLevelEditor.LevelEvent_" + defaultEventType));
				levelEvent.OnCreate();
				levelEvent.tab = tab;
				if (tab == Tab.Sprites)
				{
					levelEvent.target = editor.lastUsedSprite;
				}
				GameObject go = Instantiate(Resources.Load<GameObject>("LevelEventControl_" + (levelEvent.CustomControlName() ?? DefaultControlName())));
				go.GetComponent<LevelEventControl_Base>().levelEvent = levelEvent;
				return go;
			}
		}

		public void ShowNothingSelectedPanel()
		{
			editor.inspectorTitle.text = string.Empty;
		}
	}
}
