/*
 * Inspector for a level event. A panel named after an event type uses reflection to build a
 * Property row for each of the event's JSON properties and keeps those rows in step with the
 * selected event. Show makes this the only visible panel and loads the event. UpdateUI copies
 * event values into the controls while isUpdatingUI is set. A user edit copies the controls back
 * into the event inside a save-state scope, refreshes the timeline and reloads the UI. Subclasses
 * add their own controls by overriding SaveInternal and UpdateUIInternal and wiring those controls
 * through AddOnEditListeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel : RDEditorBase
	{
		/// <summary>
		/// Delegate passed to controls: an optional action to run after saving and an optional
		/// sound to play.
		/// </summary>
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
		public Button conditionalsButton;
		/// <summary>
		/// Set while controls are filled from the event, so the change events that filling raises
		/// are ignored instead of being saved back.
		/// </summary>
		[NonSerialized] public bool isUpdatingUI;
		[NonSerialized] public LevelEvent_Base currentLevelEvent;
		[NonSerialized] public LevelEventControl_Base currentEventControl;

		public int cellWidth => timeline.cellWidth;
		public TabSection_Rows tabSection_rows => editor.tabSection_rows;

		/// <summary>
		/// Every InspectorPanel under the manager, inactive ones included, is hidden except the
		/// given one, and the conditionals and blank panels are hidden as well.
		/// </summary>
		public static void ShowPanel(Transform panel, string title, Tab tab)
		{
			scnEditor editor = scnEditor.instance;
			foreach (InspectorPanel other in editor.inspectorPanelManager.GetComponentsInChildren<InspectorPanel>(true))
			{
				other.gameObject.SetActive(other.transform == panel);
			}
			editor.conditionalsPanel.gameObject.SetActive(false);
			editor.inspectorPanelManager.blankPanel.SetActive(false);
			panel.gameObject.SetActive(true);
			editor.inspectorTitle.text = title;
		}

		public static void RegisterToggle(Toggle toggle, ChangeAction action, string sound = null)
		{
			// The toggle's new value is ignored; any change calls action with no extra action and
			// the given sound.
			toggle.onValueChanged.AddListener(_ => action(null, sound));
		}

		/// <summary>
		/// A panel named after an event type shows a Property for each of that event's [JsonProperty] properties,
		/// with the control its attribute (or else its type) asks for; a panel that saves its own controls has no others.
		/// </summary>
		public void Awake()
		{
			conditionalsButton.onClick.AddListener(ShowConditionals);
			// The panel's GameObject name picks its event class: a panel named X reads
			// RDLevelEditor.LevelEvent_X.
			Type eventType = Type.GetType("RDLevelEditor.LevelEvent_" + name);
			// GetMethod finds the most derived SaveInternal, so its DeclaringType is
			// InspectorPanel only when no subclass overrides it.
			if (eventType == null || GetType().GetMethod(nameof(SaveInternal), BindingFlags.NonPublic | BindingFlags.Instance).DeclaringType != typeof(InspectorPanel))
			{
				return;
			}
			foreach (PropertyInfo info in eventType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				var json = info.GetCustomAttribute<JsonPropertyAttribute>();
				// Only properties serialized to JSON are shown, and DontShow hides one of those as
				// well.
				if (json == null || info.IsDefined(typeof(DontShowAttribute)))
				{
					continue;
				}
				BasePropertyInfo propertyInfo = BasePropertyInfo.For(info);
				// Types that For cannot map to a control are left out rather than given an empty
				// row.
				if (propertyInfo.controlAttribute == null)
				{
					continue;
				}
				// The JSON attribute's enabledIf takes precedence over PropertyInfo's EnableIf.
				propertyInfo.enabledIf = json.enabledIf ?? info.GetCustomAttribute<PropertyInfoAttribute>()?.EnableIf;
				Property property = Instantiate(editor.inspectorPanelManager.propertyPrefab, content, false);
				property.gameObject.SetActive(true);
				property.name = info.Name;
				property.propertyInfo = propertyInfo;
				// The label key falls back from the JSON attribute, to PropertyInfo's localization
				// key, to editor.<panel name>.<property name>.
				property.label.text = RDString.Get(json.labelKey ?? info.GetCustomAttribute<PropertyInfoAttribute>()?.LabelLocalization ?? "editor." + name + "." + info.Name);
				property.control = PropertyControl.Create(property);
				property.control.gameObject.SetActive(true);
				// Every control edit goes through OnEdit, which saves all properties, not only the
				// one that changed.
				property.control.AddListeners((extraAction, sound) => OnEdit(extraAction, sound));
				if (property.control is PropertyControl_Button button)
				{
					string method = ((ButtonAttribute)propertyInfo.controlAttribute).methodName;
					// The method is looked up by name on the event type at each click and invoked
					// with no arguments on whichever event is selected at that moment.
					button.button.onClick.AddListener(() => eventType.GetMethod(method).Invoke(currentLevelEvent, null));
				}
				properties.Add(property);
			}
		}

		void OnEdit(Action extraAction, string sound)
		{
			// Ignores changes raised while UpdateUI fills the controls, and edits made with no
			// event selected.
			if (isUpdatingUI || currentLevelEvent == null)
			{
				return;
			}
			// Generic properties are saved before the subclass's own, both inside one
			// SaveStateScope that ends before the extra action runs.
			using (new SaveStateScope())
			{
				SaveProperties(currentLevelEvent);
				SaveInternal(currentLevelEvent);
			}
			extraAction?.Invoke();
			if (sound != null)
			{
				LevelEditorPlaySound(sound, "LevelEditorInspectorPanel");
			}
			currentEventControl?.UpdateUI();
			editor.UpdateTimelineAccordingToLevelEventType(currentLevelEvent.type);
			// Reloads the event into the controls so that values changed by the save show up;
			// isUpdatingUI keeps this reload from calling OnEdit again.
			UpdateUI(currentLevelEvent);
		}

		public void ShowConditionals()
		{
			editor.conditionalsPreview.Hide();
			// The conditionals panel is told which inspector opened it before it is shown.
			editor.conditionalsPanel.currentPanel = this;
			editor.conditionalsPanel.gameObject.SetActive(true);
		}

		public void Show(LevelEventControl_Base eventControl)
		{
			// Both fields must be set before UpdateUI, since OnEdit and the button actions read
			// them.
			currentEventControl = eventControl;
			currentLevelEvent = eventControl.levelEvent;
			ShowPanel(transform, RDString.Get("editor." + currentLevelEvent.type), eventControl.tab);
			UpdateUI(currentLevelEvent);
			editor.conditionalsPreview.Show(currentLevelEvent, conditionalsButton.transform.position, true);
		}

		public void UpdateUI(LevelEvent_Base levelEvent)
		{
			// The flag is reset in finally, so an exception while filling cannot leave later edits
			// ignored.
			isUpdatingUI = true;
			try
			{
				UpdateUIProperties(levelEvent);
				UpdateUIInternal(levelEvent);
			}
			finally
			{
				isUpdatingUI = false;
			}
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

		/// <summary>
		/// In OnEdit this runs after SaveProperties in the same scope; AddOnEditListeners calls
		/// only this one.
		/// </summary>
		protected virtual void SaveInternal(LevelEvent_Base levelEvent)
		{
		}

		public virtual void PreExtraActions()
		{
		}

		/// <summary>
		/// A change in any of the panel's own controls saves the panel into the event, then runs onEdit.
		/// </summary>
		public void AddOnEditListeners(Action onEdit, params object[] controls)
		{
			// Unlike OnEdit, this saves only SaveInternal and neither refreshes the timeline nor
			// reloads the UI.
			void Edit()
			{
				if (isUpdatingUI || currentLevelEvent == null)
				{
					return;
				}
				using (new SaveStateScope())
				{
					SaveInternal(currentLevelEvent);
				}
				onEdit?.Invoke();
				currentEventControl?.UpdateUI();
			}
			foreach (object control in controls)
			{
				// Controls of any other type get no listener.
				switch (control)
				{
					case InputField field:
						field.onEndEdit.AddListener(_ => Edit());
						break;
					case Toggle toggle:
						toggle.onValueChanged.AddListener(_ => Edit());
						break;
					case ToggleGroup group:
						// Only toggles whose group is this group are wired, and only a toggle
						// turning on saves, so one switch saves once rather than also for the
						// toggle turning off.
						foreach (Toggle toggle in group.GetComponentsInChildren<Toggle>(true).Where(t => t.group == group))
						{
							toggle.onValueChanged.AddListener(on =>
							{
								if (on)
									Edit();
							});
						}
						break;
					case Dropdown dropdown:
						dropdown.onValueChanged.AddListener(_ => Edit());
						break;
					case Slider slider:
						slider.onValueChanged.AddListener(_ => Edit());
						break;
					case CharacterPicker picker:
						// Pickers report through their onEndEdit delegates, so listeners are added
						// with += and the reported values are ignored.
						picker.onEndEdit += (_, _, _) => Edit();
						break;
					case ColorPicker picker:
						picker.onEndEdit += _ => Edit();
						break;
				}
			}
		}

		public void AddLocalizationToInputFields(params InputField[] inputFields)
		{
			foreach (InputField field in inputFields)
			{
				// The field's font is chosen again from its current text on every change.
				field.onValueChanged.AddListener(text => field.textComponent.font = RDString.GetAppropiateFontForString(text));
			}
		}

		/// <summary>
		/// The field's number where it was changed, else the slider's where that was, else the value.
		/// </summary>
		public int GetNewValue(int value, InputField inputField, Slider slider)
		{
			// Example with value 5: field 7 and slider 5 give 7; field 5 and slider 6.4 give 6;
			// unparsable text and slider 5.2 give 5.
			if (int.TryParse(inputField.text, out int typed) && typed != value)
			{
				return typed;
			}
			return Mathf.RoundToInt(slider.value) != value ? Mathf.RoundToInt(slider.value) : value;
		}
	}
}
