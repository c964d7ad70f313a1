/*
 * Edits a counting-sound event in the inspector: UpdateUIInternal copies the event into the row,
 * voice, volume, subdivision offset and per-count sound controls, and SaveInternal reads those
 * controls back into the event. UpdateVoiceSourceDropdown picks the voice list for the selected
 * row type, and SaveInternal maps the dropdown index back through that same currentVoiceSources
 * list, so both must see the same list. While UpdateUIInternal fills the controls it raises
 * alreadyUpdating, and the listeners that check it ignore the value changes this causes. With the
 * Custom source, one count out of 7 (10 on a oneshot row) is edited at a time and can be previewed
 * through PlaySound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ADOFAI;
using IniParser;
using IniParser.Model;
using RDTools;
using SFB;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

namespace RDLevelEditor
{
	public class InspectorPanel_SetCountingSound : InspectorPanel
	{
		/// <summary>
		/// Voice choices used for classic rows; UpdateVoiceSourceDropdown appends one more Custom
		/// entry to whichever list it picks.
		/// </summary>
		public static readonly CountingVoiceSource[] countingVoiceSources = {
			CountingVoiceSource.CommaCow,
			CountingVoiceSource.Custom,
			CountingVoiceSource.JyiCount,
			CountingVoiceSource.JyiCountCalm,
			CountingVoiceSource.JyiCountTired,
			CountingVoiceSource.JyiCountVeryTired,
			CountingVoiceSource.JyiCountFast,
			CountingVoiceSource.JyiCountLegacy,
			CountingVoiceSource.JyiDajip,
			CountingVoiceSource.JyiBoytaJa,

			CountingVoiceSource.CommaCow,
			CountingVoiceSource.Custom,
			CountingVoiceSource.JyiCount,
			CountingVoiceSource.JyiCountCalm,
			CountingVoiceSource.JyiCountTired,
			CountingVoiceSource.JyiCountVeryTired,
			CountingVoiceSource.JyiCountFast,
			CountingVoiceSource.JyiCountLegacy,
			CountingVoiceSource.JyiDajip,
			CountingVoiceSource.JyiBoytaJa
		};
		
		/// <summary>
		/// Shorter voice list used when the selected row is a oneshot row.
		/// </summary>
		public static readonly CountingVoiceSource[] subdivisionVoiceSources = {
			CountingVoiceSource.JyiDajip,
			CountingVoiceSource.JyiBoytaJa,
			CountingVoiceSource.CommaCow,
			CountingVoiceSource.Custom
		};
		
		/// <summary>
		/// List the voice dropdown was last built from, compared by reference so options are
		/// rebuilt only when the row type switches lists; it starts empty, so the first call always
		/// rebuilds.
		/// </summary>
		private CountingVoiceSource[] currentVoiceSources = Array.Empty<CountingVoiceSource>();
		
		private LevelEvent_SetCountingSound setCountingSound => currentEventControl.levelEvent as LevelEvent_SetCountingSound;
		
		/// <summary>
		/// Voice source saved by the previous SaveInternal; it names the preset sounds used when a
		/// Custom sound array must be grown, and is reset to the first entry whenever the voice
		/// list switches.
		/// </summary>
		private CountingVoiceSource lastSelectedVoiceSource;
		
		/// <summary>
		/// Panel height is BaseHeight, plus SubdivHeight for an enabled oneshot row and
		/// CustomSoundsHeight for an enabled Custom source.
		/// </summary>
		private const float BaseHeight = 119;
		private const float SubdivHeight = 37;
		private const float CustomSoundsHeight = 76;

		public Text songStatus = null;
		public Dropdown rowDropdown = null;
		public Dropdown voiceSourceDropdown = null;
		public ToggleGroup enableToggle = null;
		public ToggleGroup soundToggle = null;
		public InputField masterVolume = null;
		public Dropdown soundDropdown = null;
		public InputField volume = null;
		public InputField offset = null;
		public InputField pitch = null;
		public InputField pan = null;
		public Slider volumeSlider = null;
		public Slider pitchSlider = null;
		public Slider panSlider = null;
		public InputField subdivOffset = null;
		public Slider subdivOffsetSlider = null;
		public Slider masterVolumeSlider = null;
		public GameObject[] allProperties = null;
		public GameObject[] enableProperties = null;
		public GameObject subdivOffsetProperty = null;
		public GameObject noRowsDescription = null;

		/// <summary>
		/// Zero-based count whose Custom sound the toggles, sliders and sound dropdown are showing.
		/// </summary>
		private int selectedSoundIndex = 0;
		[NonSerialized] public bool alreadyUpdating = false;
		/// <summary>
		/// Reads the row picked in rowDropdown rather than the event's stored row; false when the
		/// editor has no rows.
		/// </summary>
		private bool currentRowIsOneshot => editor.rowsData.Count > 0 && editor.rowsData[rowDropdown.value].rowType == RowType.Oneshot;
		/// <summary>
		/// Number of counts a row needs: 10 for oneshot rows, 7 otherwise.
		/// </summary>
		private int highestCountForRow => currentRowIsOneshot ? 10 : 7;

		private void Awake()
		{
			base.Awake();
			// Enable toggle, master volume and subdivision offset edits just redraw the panel.
			this.AddOnEditListeners(() => {
				this.UpdateUIInternal(base.currentEventControl.levelEvent);
			}, enableToggle, masterVolume, masterVolumeSlider, subdivOffset);
			
			// Per-sound volume, pitch and pan edits preview the sound right away.
			this.AddOnEditListeners(PlaySound, volume, pitch, pan, volumeSlider, pitchSlider, panSlider);
			// Picking another count or sound redraws and previews it, but not while
			// UpdateUIInternal is itself setting these controls.
			this.AddOnEditListeners(() => {
				if (alreadyUpdating) return;
				this.UpdateUIInternal(base.currentEventControl.levelEvent);
				PlaySound();
			}, soundToggle, soundDropdown);
			
			// Row and voice changes redraw, since they decide the voice list, the count total and
			// whether the custom sound panel shows.
			this.AddOnEditListeners(() => {
				if (alreadyUpdating) return;
				this.UpdateUIInternal(base.currentEventControl.levelEvent);
			}, rowDropdown, voiceSourceDropdown);
			
			// The slider value is cast to int and written straight into the event before
			// redrawing.
			masterVolumeSlider.onValueChanged.AddListener(delegate (float sliderInput)
			{
				if (alreadyUpdating) return;
				setCountingSound.volume = (int)sliderInput;
				UpdateUI(setCountingSound);
			});
			
			subdivOffsetSlider.onValueChanged.AddListener(delegate (float sliderInput)
			{
				if (alreadyUpdating) return;
				// Snaps to the editor's beat grid, or half of it with Shift held: with denominator
				// 4 the step is 0.25, so 0.4 becomes 0.5; with Shift the step is 0.125 and 0.4
				// becomes 0.375.
				float increment = 1f / editor.denominator;
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
					increment /= 2;
				}
				float clampedValue = Mathf.Round(sliderInput / increment) * increment;
				setCountingSound.subdivOffset = clampedValue;
				
				UpdateUI(currentLevelEvent);
			});
			
			// Builds the voice list once so the dropdown has options before the first redraw.
			UpdateVoiceSourceDropdown();

			this.AddOnEditListeners(null, subdivOffsetSlider);
		}
		
		private void PlaySound()
		{
			// Previews only when the panel is active and preview-on-edit is on, and only for the
			// Custom source.
			if (!this.gameObject.activeSelf || !playSoundOnEdit) return;

			var levelEvent = currentLevelEvent as LevelEvent_SetCountingSound;
			if (levelEvent.voiceSource != CountingVoiceSource.Custom) {
				return;
			}
			
			// Plays through the mixer path of the event's row.
			var path = MixerPath.BeatsoundsRows[levelEvent.row];
			var soundData = levelEvent.sounds[selectedSoundIndex];

			// The count's volume is scaled by the master volume as percentages with integer
			// division: 80 at master 50 gives 40.
			SoundDataStruct updatedSound = soundData.WithNewVolume((soundData.volume * levelEvent.volume) / 100);
			updatedSound = updatedSound.Validated();
			
			updatedSound.ToSoundData().PlayImmediately(path);
		}
		
		public override void UpdateUIInternal(LevelEvent_Base levelEvent)
		{
			var setCountingSound = (LevelEvent_SetCountingSound) levelEvent;

			float height = BaseHeight;
			// With no rows only the explanation is shown and nothing is filled; alreadyUpdating is
			// raised only after this check.
			var rowsExist = editor.eventControls_rows.Count != 0;
			noRowsDescription.gameObject.SetActive(!rowsExist);
			foreach (var propertyObj in allProperties) {
				propertyObj.SetActive(rowsExist);
			}
			if (!rowsExist) { return; }
			alreadyUpdating = true;

			subdivOffsetProperty.SetActive(rowsExist);
			// Row options are rebuilt from the editor's rows on every redraw before the event's
			// row is selected.
			rowDropdown.ClearOptions();
			RDEditorUtils.AddOptionsWithRowsList(rowDropdown);
			rowDropdown.value = setCountingSound.row;
			RDEditorUtils.SetValue(enableToggle, setCountingSound.enabled ? "on" : "off");
			foreach (var propertyObj in enableProperties) {
				propertyObj.SetActive(setCountingSound.enabled);
			}
			
			// Read after rowDropdown is set, so it reflects the event's row.
			var rowIsOneshot = currentRowIsOneshot;
			
			// May rebuild the voice options if the row type changed; a source missing from the
			// list gives -1, which falls back to the first entry.
			var voiceSourceList = UpdateVoiceSourceDropdown();
			var currentVoiceSourceIndex = Array.IndexOf(voiceSourceList.ToArray(), setCountingSound.voiceSource);

			voiceSourceDropdown.value = Mathf.Max(currentVoiceSourceIndex, 0);
			masterVolume.text = setCountingSound.volume.ToString();
			masterVolumeSlider.value = setCountingSound.volume;
			
			subdivOffsetProperty.SetActive(setCountingSound.enabled && rowIsOneshot);
			subdivOffset.text = setCountingSound.subdivOffset.ToString();
			subdivOffsetSlider.value = setCountingSound.subdivOffset;
			
			var customSoundsEnabled = setCountingSound.voiceSource == CountingVoiceSource.Custom;
			var panel = soundToggle.transform.parent;
			panel.gameObject.SetActive(customSoundsEnabled);
			
			if (customSoundsEnabled)
			{
				// Hides count toggles past the row's count total, then clamps the selection: count
				// 9 selected on a classic row becomes count 7 (index 6).
				for (int i = 0; i < soundToggle.transform.childCount; i++) {
					soundToggle.transform.GetChild(i).gameObject.SetActive(i < highestCountForRow);
				}
				
				selectedSoundIndex = Mathf.Min(RDEditorUtils.GetIndexFromActiveToggle(soundToggle), highestCountForRow - 1);
				RDEditorUtils.SetIndex(soundToggle, selectedSoundIndex);
				
				var soundData = setCountingSound.sounds[selectedSoundIndex];

				// The sound panel is moved 36 units lower on oneshot rows.
				panel.localPosition = panel.localPosition.WithY(rowIsOneshot ? -166 : -130);

				soundDropdown.ClearOptions();
				// Options are the current voice sources labelled with the count number, such as "-
				// 3" for the third count, in the same order GetCountingFilenames uses.
				RDEditorUtils.AddOptionsWithEnumArray(soundDropdown, currentVoiceSources, true);
				foreach (var optionData in soundDropdown.options) {
					optionData.text = $"{optionData.text} - {selectedSoundIndex + 1}";
				}
				
				var filenames = GetCountingFilenames(currentVoiceSources, selectedSoundIndex);
				// A filename that is not a preset for this count is added as a final option and
				// selected; SaveInternal detects it by an index past the voice list.
				var existingSoundOption = Array.IndexOf(filenames, soundData.filename);
				bool isOptionAdded = existingSoundOption != -1;
				
				if (!isOptionAdded) {
					soundDropdown.AddOptions(new List<string> { soundData.filename });
				}
				
				soundDropdown.value = isOptionAdded ? existingSoundOption : soundDropdown.options.Count - 1;
				soundDropdown.RefreshShownValue();
				
				volumeSlider.value = soundData.volume;
				pitchSlider.value = soundData.pitch;
				panSlider.value = soundData.pan;
				
				volume.text = soundData.volume.ToString();
				pitch.text = soundData.pitch.ToString();
				pan.text = soundData.pan.ToString();
				offset.text = soundData.offset.ToString();
				
				// Tells the sound settings popup whether this sound is an external clip.
				editor.soundSettingsPopup.ToggleOffset(soundData.IsExternalClip(false));
				// File status is loaded in a coroutine, started only while the object is active in
				// the hierarchy, since Unity cannot start coroutines on inactive objects.
				if (this.gameObject.activeInHierarchy) StartCoroutine(CheckFileStatus(soundData.filename));
			}

			// Example: enabled, oneshot and Custom gives 119 + 37 + 76 = 232.
			if (setCountingSound.enabled) {
				if (rowIsOneshot) {
					height += SubdivHeight;
				}
				if (customSoundsEnabled) {
					height += CustomSoundsHeight;
				}
			}
			
			alreadyUpdating = false;
			
			this.content.sizeDelta = this.content.sizeDelta.WithY(height);
		}

		/// <summary>
		/// Returns the current list with Custom appended, which matches the dropdown's option order
		/// even when no rebuild happens.
		/// </summary>
		public List<CountingVoiceSource> UpdateVoiceSourceDropdown()
		{
			var voiceSources = currentRowIsOneshot ? subdivisionVoiceSources : countingVoiceSources;
			var extendedVoiceSourcesArray = voiceSources.Append(CountingVoiceSource.Custom).ToArray();
			
			if (voiceSources != currentVoiceSources)
			{
				voiceSourceDropdown.ClearOptions();
				RDEditorUtils.AddOptionsWithEnumArray(voiceSourceDropdown, extendedVoiceSourcesArray, true);
				
				currentVoiceSources = voiceSources;
				lastSelectedVoiceSource = voiceSources[0];
			}
			
			return extendedVoiceSourcesArray.ToList();
		}

		/// <summary>
		/// Waits for the file's audio to load, then shows the load result type as localized text.
		/// </summary>
		public IEnumerator CheckFileStatus(string filename)
		{
			var loadAudio = new CoroutineWithData(this, RDEditorUtils.AudioClipFromFilename(filename));
			
			yield return loadAudio.coroutine;

			RDAudioLoadType status = ((RDAudioLoadResult) loadAudio.result).type;
			songStatus.text = RDString.GetEnumValue(status);
		}
		
		protected override void SaveInternal(LevelEvent_Base levelEvent)
		{
			// Nothing is saved without rows or while the panel is not active in the hierarchy.
			if (editor.eventControls_rows.Count == 0) return;
			if (!this.gameObject.activeInHierarchy) return;
			
			var setCountingSound = (LevelEvent_SetCountingSound) levelEvent;
			
			setCountingSound.row = rowDropdown.value;
			setCountingSound.enabled = RDEditorUtils.GetValueFromActiveToggle(enableToggle) == "on";
			// The dropdown index maps through the same currentVoiceSources-plus-Custom list the
			// options were built from.
			setCountingSound.voiceSource = currentVoiceSources.Append(CountingVoiceSource.Custom).ToArray()[voiceSourceDropdown.value];
			setCountingSound.volume = GetNewValue(setCountingSound.volume, masterVolume, masterVolumeSlider);
			setCountingSound.subdivOffset = Mathf.Clamp(float.Parse(subdivOffset.text), 0, 1);

			if (setCountingSound.voiceSource == CountingVoiceSource.Custom)
			{
				// A Custom array shorter than the row needs is padded with preset sounds named
				// after the previous voice (JyiCount if that was Custom) and numbered from 1: an
				// empty array on a classic row gets names ending 1 to 7. The UI is then redrawn to
				// show them.
				if (setCountingSound.sounds.Length < highestCountForRow)
				{
					var newFilepath = GC.GetCountingSoundFilename(lastSelectedVoiceSource == CountingVoiceSource.Custom 
						? CountingVoiceSource.JyiCount : lastSelectedVoiceSource);

					int oldLength = setCountingSound.sounds.Length;

					var newList = setCountingSound.sounds;
					Array.Resize(ref newList, highestCountForRow);
					for (int i = oldLength; i < highestCountForRow; i++) {
						newList[i] = new SoundDataStruct(newFilepath + (i + 1), 100, 100, 0, 0).Validated();
					}

					setCountingSound.sounds = newList;
					UpdateUIInternal(levelEvent);
				} else {
					// Otherwise only the selected count is rewritten; an index past the voice list
					// means the extra filename option, whose text is the filename itself.
					var oldSoundData = setCountingSound.sounds[selectedSoundIndex];
					
					var newFilepath = soundDropdown.value >= currentVoiceSources.Length 
						? soundDropdown.options[^1].text 
						: GC.GetCountingSoundFilename(currentVoiceSources[soundDropdown.value]) + (selectedSoundIndex + 1);
						
					setCountingSound.sounds[selectedSoundIndex] = new SoundDataStruct(
						newFilepath,
						GetNewValue(oldSoundData.volume, volume, volumeSlider),
						GetNewValue(oldSoundData.pitch, pitch, pitchSlider),
						GetNewValue(oldSoundData.pan, pan, panSlider),
						int.TryParse(offset.text, out int offsetValue) ? offsetValue : oldSoundData.offset
						).Validated();
				}				
			}
			
			// Remembered so a later save can pad a short Custom array.
			lastSelectedVoiceSource = setCountingSound.voiceSource;
		}

		public override void PreExtraActions()
		{
			if (editor.eventControls_rows.Count == 0) return;
			if (!this.gameObject.activeInHierarchy) return;
			UpdateVoiceSourceDropdown();
		}

		/// <summary>
		/// A cancelled or empty selection leaves the event unchanged; otherwise only the selected
		/// count's filename changes, then the panel redraws and previews it.
		/// </summary>
		public void ShowFileSelector()
		{
			var selectedFile = RDEditorUtils.ShowFileSelectorForAudio(RDString.Get("editor.dialog.selectSound"));
			if (string.IsNullOrEmpty(selectedFile)) {
				return;
			}
			var levelEvent = (LevelEvent_SetCountingSound) currentLevelEvent;
			levelEvent.sounds[selectedSoundIndex] = levelEvent.sounds[selectedSoundIndex].WithNewFilename(selectedFile);
			UpdateUI(levelEvent);
			PlaySound();
		}
		
		/// <summary>
		/// Preset filename for each voice at the given count index, numbered from 1 in the name:
		/// index 2 gives names ending in 3.
		/// </summary>
		public string[] GetCountingFilenames(CountingVoiceSource[] voiceSources, int index)
		{
			var result = new string[voiceSources.Length];
			for (int i = 0; i < result.Length; i++) {
				result[i] = GC.GetCountingSoundFilename(voiceSources[i]) + (index + 1);
			}
			return result;
		}
	}
}
