/*
 * Edits a sound property. Setup fills the file list once, UpdateUI shows the event's
 * SoundDataStruct, and Save builds a new struct from the dropdown and the four number fields. The
 * sounds list and the dropdown options are kept in the same order, so a dropdown index always
 * names the matching entry in sounds. Any file that is shown or browsed for and is missing from
 * the list gets appended to both. sounds stays null until Setup runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// A sound's file, picked from the built-in sounds the attribute's method lists (else every sound effect) or
	/// browsed for, and
	/// its volume, pitch, pan and offset as whole numbers; a field that is not a number keeps its value.
	/// </summary>
	public class PropertyControl_Sound : PropertyControl
	{
		public Dropdown filename;
		public InputField volume;
		public InputField pitch;
		public InputField pan;
		public InputField offset;
		public Button browse;
		public string mixerPath;
		List<string> sounds;

		public override GameObject controlObject => gameObject;

		public void SetMixerPath(string mixerPath)
		{
			this.mixerPath = mixerPath;
		}

		public override void AddListeners(InspectorPanel.ChangeAction action)
		{
			filename.onValueChanged.AddListener(_ => action(null, "sndListClick"));
			browse.onClick.AddListener(() =>
			{
				string file = RDEditorUtils.ShowFileSelectorForAudio(RDString.Get("editor.dialog.selectSound"), -1L, false);
				if (string.IsNullOrEmpty(file))
				{
					return;
				}
				if (!sounds.Contains(file))
				{
					sounds.Add(file);
					filename.AddOptions(new List<string> { file });
				}
				// Setting the dropdown value fires onValueChanged when the value changes, and that
				// raises the change action.
				filename.value = sounds.IndexOf(file);
			});
			foreach (InputField field in new[] { volume, pitch, pan, offset })
			{
				field.onEndEdit.AddListener(_ => action(null, "sndEditorValueChange"));
			}
		}

		public override void Setup()
		{
			string method = ((SoundAttribute)propertyInfo.controlAttribute).extraSounds;
			// The method is looked up as a static on the class the property was read from, and it
			// must return string[]. Without one, every SoundEffect name is offered.
			MethodInfo list = method == null ? null : propertyInfo.propertyInfo.ReflectedType.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			sounds = (list == null ? Enum.GetNames(typeof(SoundEffect)) : (string[])list.Invoke(null, null)).ToList();
			filename.ClearOptions();
			filename.AddOptions(sounds);
		}

		public override void UpdateUI(LevelEvent_Base levelEvent)
		{
			if (GetEventValue(levelEvent) is not SoundDataStruct sound)
			{
				return;
			}
			if (!sounds.Contains(sound.filename))
			{
				sounds.Add(sound.filename);
				filename.AddOptions(new List<string> { sound.filename });
			}
			filename.value = sounds.IndexOf(sound.filename);
			volume.text = sound.volume.ToString();
			pitch.text = sound.pitch.ToString();
			pan.text = sound.pan.ToString();
			offset.text = sound.offset.ToString();
		}

		public override void Save(LevelEvent_Base levelEvent)
		{
			// When there is no current value, the old numbers come from a default struct built
			// from the first sound.
			var old = GetEventValue(levelEvent) as SoundDataStruct? ?? new SoundDataStruct(sounds[0]);
			// Example: a volume field holding "loud" keeps the old volume, while "80" stores 80.
			static int Parse(InputField field, int old) => int.TryParse(field.text, out int value) ? value : old;
			SetEventValue(levelEvent, new SoundDataStruct(sounds[filename.value], Parse(volume, old.volume), Parse(pitch, old.pitch), Parse(pan, old.pan), Parse(offset, old.offset)));
		}
	}
}
