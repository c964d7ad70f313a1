/*
 * Builds the inspector panel for the VFX preset event. The preset dropdown draws on static state
 * shared by every panel: `legacyPresetsInLevel` collects legacy presets that a loaded level uses,
 * and `UpdatePresetsToDisplay` rebuilds `displayedPresets` from `RDEditorConstants.VFXInfos`. That
 * rebuild keeps every non-legacy preset but only the legacy ones the level uses, and those are
 * then tinted dark red. For Bloom, the intensity text is clamped to -5..5 both when shown and when
 * saved. After a save the event's rooms usage is derived again and the whole panel is redrawn, so
 * fields follow the new preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDTools;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_SetVFXPreset : InspectorPanel
	{
		/// <summary>
		/// Null until the first `UpdatePresetsToDisplay` call; its order follows the iteration
		/// order of `VFXInfos`, which the index lookup below relies on.
		/// </summary>
		public static RDThemeFX[] displayedPresets;
		/// <summary>
		/// Static, so it is shared by every event and panel; `AddLegacyPresetToLevel` keeps out
		/// duplicates.
		/// </summary>
		public static List<RDThemeFX> legacyPresetsInLevel = new List<RDThemeFX>();

		public static void UpdatePresetsToDisplay()
		{
			List<RDThemeFX> presets = new List<RDThemeFX>();
			foreach (var pair in RDEditorConstants.VFXInfos)
			{
				var preset = pair.Key;
				if (!pair.Value.legacy || legacyPresetsInLevel.Contains(preset))
				{
					presets.Add(preset);
				}
			}
			displayedPresets = presets.ToArray();
		}

		public static void AddLegacyPresetToLevel(RDThemeFX preset)
		{
			if (!legacyPresetsInLevel.Contains(preset))
				legacyPresetsInLevel.RDAdd(preset);
		}

		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			LevelEvent_SetVFXPreset e = (LevelEvent_SetVFXPreset)levelEvent;
			foreach (Property prop in properties)
			{
				if (prop.name == "preset")
				{
					PropertyControl_Dropdown control = (PropertyControl_Dropdown)prop.control;
					// Rebuilt on each refresh so legacy presets registered by decoding since the
					// last refresh appear.
					UpdatePresetsToDisplay();
					control.SetDropdownOptions(displayedPresets, true);

					// add colors to legacy presets
					foreach (RDThemeFX preset in legacyPresetsInLevel)
					{
						// Each legacy preset in the list passes the filter in
						// `UpdatePresetsToDisplay`, so it has an index here; this assumes dropdown
						// options line up one to one with `displayedPresets`.
						int index = Array.IndexOf(displayedPresets, preset);
						var option = control.dropdown.options[index];
						option.text = "<color=#8b0000>" + option.text + "</color>";
					}

					// The preset may have changed, so `roomsUsage` is read again from `VFXInfos`
					// for the current one.
					e.UpdateRoomsUsage();
				}
				
				if (prop.name == "intensity")
				{
					if (e.preset == RDThemeFX.Bloom)
					{
						PropertyControl_InputField control = (PropertyControl_InputField)prop.control;
						// Example: "12" becomes "5" and "-8" becomes "-5"; `float.Parse` throws if
						// the text is not a number.
						control.inputField.text = Mathf.Clamp(float.Parse(control.inputField.text), -5, 5).ToString();
					}
				}

				prop.UpdateUI(levelEvent);
			}
		}
		
		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			LevelEvent_SetVFXPreset e = (LevelEvent_SetVFXPreset)levelEvent;
			foreach (Property prop in properties)
			{
				if (prop.name == "intensity")
				{
					if (e.preset == RDThemeFX.Bloom)
					{
						PropertyControl_InputField control = (PropertyControl_InputField)prop.control;
						// Clamped before `prop.Save` so Bloom never stores an intensity outside
						// -5..5.
						control.inputField.text = Mathf.Clamp(float.Parse(control.inputField.text), -5, 5).ToString();
					}
				}

				prop.Save(levelEvent);
			}

			// A separate pass after every property is saved, so `UpdateRoomsUsage` and the redraw
			// see the new preset whatever the property order.
			foreach (Property prop in properties)
			{
				if (prop.name == "preset")
				{
					e.UpdateRoomsUsage();
					UpdateUI(levelEvent);
				}
			}
		}
	}
}
