/*
 * Edits an enum, bool, int or string property as a group of toggles built in code. SetOptions
 * creates one toggle with a text label for each option string. UpdateUI matches values against
 * those option strings, and Save parses values from them. Setup picks the options from the
 * property's type, while SetToggleOptions and SetThemeOptions let callers supply them.
 * AddListeners stores the change action, which every toggle uses, including toggles built later,
 * and it fires only when a toggle turns on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// One toggle an option: an enum's names (or the attribute's values), or off and on for a bool.
	/// </summary>
	public class PropertyControl_ToggleGroup : PropertyControl
	{
		public ToggleGroup toggleGroup;
		/// <summary>
		/// Option strings in toggle order, so toggles[i] stands for toggleOptions[i].
		/// </summary>
		public string[] toggleOptions;
		readonly List<Toggle> toggles = new List<Toggle>();
		InspectorPanel.ChangeAction changeAction;

		public override GameObject controlObject => toggleGroup.gameObject;

		public void SetToggleOptions<T>(T[] options)
		{
			// Enum labels use keys such as enum.TypeName.Value, while other option strings are
			// used as keys directly.
			SetOptions(options.Select(o => o.ToString()).ToArray(), options.Select(o => RDString.Get(typeof(T).IsEnum ? $"enum.{typeof(T).Name}.{o}" : o.ToString())).ToArray());
		}

		public void SetThemeOptions(int count, string localizationPrefix)
		{
			// Example: a count of 3 with prefix p gives options 0, 1 and 2, labelled from the keys
			// p.0, p.1 and p.2.
			string[] options = Enumerable.Range(0, count).Select(i => i.ToString()).ToArray();
			SetOptions(options, options.Select(o => RDString.Get(localizationPrefix + "." + o)).ToArray());
		}

		void SetOptions(string[] options, string[] labels)
		{
			// When the options are the same as last time, the existing toggles and their states
			// are kept.
			if (toggleOptions != null && options.SequenceEqual(toggleOptions))
			{
				return;
			}
			foreach (Toggle old in toggles)
			{
				// Destroy only takes effect at the end of the frame, so each old toggle is first
				// detached from the group.
				old.group = null;
				Destroy(old.gameObject);
			}
			toggles.Clear();
			toggleOptions = options;
			for (int i = 0; i < options.Length; i++)
			{
				Toggle toggle = new GameObject(options[i], typeof(RectTransform), typeof(Image)).AddComponent<Toggle>();
				toggle.transform.SetParent(toggleGroup.transform, false);
				Text label = new GameObject("Label", typeof(RectTransform)).AddComponent<Text>();
				label.text = labels[i];
				label.transform.SetParent(toggle.transform, false);
				toggle.group = toggleGroup;
				toggle.onValueChanged.AddListener(on =>
				{
					if (on)
						changeAction?.Invoke(null, "sndButtonClick");
				});
				toggles.Add(toggle);
			}
		}

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			changeAction = action;
		}

		public override void Setup()
		{
			Type type = propertyInfo.propertyInfo.PropertyType;
			if (propertyInfo is EnumPropertyInfo enumInfo)
			{
				string[] options = (propertyInfo.controlAttribute as ToggleGroupAttribute)?.values ?? Enum.GetNames(enumInfo.enumType);
				SetOptions(options, options.Select(o => RDString.Get($"enum.{enumInfo.enumType.Name}.{o}")).ToArray());
			}
			else if (type == typeof(bool) || type == typeof(bool?))
			{
				// The option strings are the same ones that bool.ToString produces and bool.Parse
				// reads.
				SetOptions(new[] { "False", "True" }, new[] { RDString.Get("editor.off"), RDString.Get("editor.on") });
			}
			else if ((propertyInfo.controlAttribute as ToggleGroupAttribute)?.values is string[] values)
			{
				SetOptions(values, values);
			}
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			// Matching uses ToString, so null or a value that is not among the options leaves
			// every toggle off.
			int index = Array.IndexOf(toggleOptions, GetEventValue(levelEvent)?.ToString());
			for (int i = 0; i < toggles.Count; i++)
			{
				toggles[i].isOn = i == index;
			}
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			int index = toggles.FindIndex(t => t.isOn);
			// With no toggle on, the event keeps its value.
			if (index < 0)
			{
				return;
			}
			string option = toggleOptions[index];
			// Example: an IntPropertyInfo with option "2" stores 2; any property type not listed
			// is read as a bool.
			object value = propertyInfo switch
			{
				EnumPropertyInfo enumInfo => Enum.Parse(enumInfo.enumType, option),
				IntPropertyInfo _ => int.Parse(option),
				StringPropertyInfo _ => option,
				_ => bool.Parse(option)
			};
			SetEventValue(levelEvent, value);
		}
	}
}
