using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel : RDEditorBase
	{
		public delegate void ChangeAction(Action extraAction = null, string sound = null);

		public class Position : MonoBehaviour
		{
			public BarAndBeat barAndBeat;
			public bool forceRoomsHidden;
		}

		public List<Property> properties = new List<Property>();
		public RectTransform content;
		public Position position;
		public bool playSoundOnEdit;
		[NonSerialized] public bool isUpdatingUI;
		[NonSerialized] public LevelEvent_Base currentLevelEvent;
		[NonSerialized] public LevelEventControl_Base currentEventControl;

		public int cellWidth => timeline.cellWidth;
		public TabSection_Rows tabSection_rows => editor.tabSection_rows;

		public static void ShowPanel(Transform panel, string title, Tab tab)
		{
			throw new NotImplementedException("gap");
		}

		public static void RegisterToggle(Toggle toggle, ChangeAction action, string sound = null)
		{
			throw new NotImplementedException("gap");
		}

		public void Awake()
		{
			throw new NotImplementedException("gap");
		}

		public void Show(LevelEventControl_Base eventControl)
		{
			throw new NotImplementedException("gap");
		}

		public void UpdateUI(LevelEvent_Base levelEvent)
		{
			throw new NotImplementedException("gap");
		}

		public virtual void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			foreach (Property property in properties)
			{
				property.UpdateUI(levelEvent);
			}
		}

		public virtual void UpdateUIInternal(LevelEvent_Base levelEvent)
		{
		}

		public virtual void SaveProperties(LevelEvent_Base levelEvent)
		{
			foreach (Property property in properties)
			{
				property.Save(levelEvent);
			}
		}

		protected virtual void SaveInternal(LevelEvent_Base levelEvent)
		{
		}

		public virtual void PreExtraActions()
		{
		}

		public void AddOnEditListeners(Action onEdit, params object[] controls)
		{
			throw new NotImplementedException("gap");
		}

		public void AddLocalizationToInputFields(params InputField[] inputFields)
		{
			throw new NotImplementedException("gap");
		}

		public int GetNewValue(int value, InputField inputField, Slider slider)
		{
			throw new NotImplementedException("gap");
		}
	}
}
