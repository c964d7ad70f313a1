/*
 * Edits a row-creating level event in the inspector. It copies the event into toggles, character
 * pickers, dropdowns, text fields and sliders, and writes user edits back into it. Awake wires the
 * widgets to callbacks that refresh the rows tab, preview the pulse sound, or move the row to
 * another room. SaveInternal reads every widget into the event and then calls UpdateUIInternal to
 * show the normalized values. The updateRoomDropdown flag lets that one refresh skip rebuilding
 * the room list. Custom characters are loaded from a picked JSON file or from a folder named after
 * the character, through LoadCustomCharacterFromPath.
 */
using SFB;
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_MakeRow : InspectorPanel
	{
		public ToggleGroup rowTypeToggleGroup;

		public ToggleGroup playerToggleGroup;

		public CharacterPicker character;

		public CharacterPicker cpuMarker;

		public Dropdown pulseSound;

		public Dropdown room;

		public InputField volume;

		public InputField offset;

		public InputField pitch;

		public InputField pan;

		public Slider volumeSlider;

		public Slider pitchSlider;

		public Slider panSlider;

		public ToggleGroup visibilityToggleGroup;

		public Text pulseSoundStatus;

		public RectTransform container;

		public InputField length;

		public Text rowTypeLabel;

		public Text characterErrorText;

		public Image cpuMarkerImage;

		public RectTransform cpuLabelTrans;

		/// <summary>
		/// When false, the next UpdateUIInternal skips rebuilding the room dropdown.
		/// UpdateUIInternal sets it back to true at its end, so each false skips exactly one
		/// refresh.
		/// </summary>
		private bool updateRoomDropdown;

		private void Awake()
		{
			base.Awake();
			// Edits to row type, player, visibility, character, CPU marker, sound choice and
			// length only refresh the rows tab.
			Action onEditCallback = delegate
			{
				this.tabSection_rows.UpdateUI();
			};
			base.AddOnEditListeners(onEditCallback, this.rowTypeToggleGroup, this.playerToggleGroup, this.visibilityToggleGroup, this.character, this.cpuMarker, this.pulseSound, this.length);
			// Offset and volume text edits refresh the rows tab and replay the pulse sound through
			// the mixer path indexed by the event's row, whenever an event is selected.
			Action onEditCallback2 = delegate
			{
				this.tabSection_rows.UpdateUI();
				if (this.currentLevelEvent != null)
				{
					LevelEvent_MakeRow levelEvent_MakeRow = this.currentLevelEvent as LevelEvent_MakeRow;
					string filename = MixerPath.BeatsoundsRows[levelEvent_MakeRow.row];
					levelEvent_MakeRow.pulseSound.PlayImmediately(filename);
				}
			};
			base.AddOnEditListeners(onEditCallback2, this.offset, this.volume);
			// Pitch, pan and all three sliders replay the sound only while the panel is active and
			// playSoundOnEdit is set; they do not refresh the rows tab.
			Action onEditCallback3 = delegate
			{
				if (base.gameObject.activeSelf && this.playSoundOnEdit)
				{
					LevelEvent_MakeRow levelEvent_MakeRow = this.currentLevelEvent as LevelEvent_MakeRow;
					string filename = MixerPath.BeatsoundsRows[levelEvent_MakeRow.row];
					levelEvent_MakeRow.pulseSound.PlayImmediately(filename);
				}
			};
			base.AddOnEditListeners(onEditCallback3, this.pitch, this.pan, this.volumeSlider, this.pitchSlider, this.panSlider);
			Action onEndEditCallback = delegate
			{
				this.RoomDropdownWasUpdated();
			};
			// A room change must move the row's event controls, so it goes through
			// RoomDropdownWasUpdated rather than a plain refresh.
			base.AddOnEditListeners(onEndEditCallback, this.room);
			this.character.availableCharacters = RDEditorConstants.AvailableCharacters;
			this.cpuMarker.availableCharacters = RDEditorConstants.AvailableCPUCharacters;
			RDEditorUtils.AddOptionsWithEnumArray<SoundEffect>(this.pulseSound, RDEditorConstants.BeatSounds, true);
			this.updateRoomDropdown = true;
			// Custom loads the named character from the characters folder. New opens the template
			// generator aimed at this row, but only after the level has been saved to a path.
			this.character.onEndEdit += delegate(Character character, string expression, string customCharacter)
			{
				if (character == Character.Custom)
				{
					this.LoadCustomCharacterFromCharactersFolder(customCharacter);
				}
				else if (character == Character.New)
				{
					if (string.IsNullOrEmpty(this.editor.openedFilePath))
					{
						RDEditorUtils.AskUserToSaveLevel(RDString.Get("editor.dialog.saveBeforeImporting"));
						return;
					}
					InspectorPanel_CharacterTemplateGenerator inspectorPanel_CharacterTemplateGenerator = this.editor.inspectorPanelManager.Get<InspectorPanel_CharacterTemplateGenerator>();
					InspectorPanel.ShowPanel(inspectorPanel_CharacterTemplateGenerator.transform, RDString.Get("editor.CharacterTemplateGenerator"), Tab.Rows);
					inspectorPanel_CharacterTemplateGenerator.generator.targetRow = (this.currentLevelEvent as LevelEvent_MakeRow).row;
					inspectorPanel_CharacterTemplateGenerator.UpdateUI(null);
				}
			};
			this.cpuMarker.onEndEdit += delegate(Character character, string expression, string customCharacter)
			{
				if (character == Character.Otto)
				{
					this.editor.ShowOttoHeart();
				}
			};
			// Outside dev builds the length field is hidden, and the panel shrinks by that field's
			// height so no empty gap remains.
			if (!RDBase.isDev)
			{
				GameObject lengthField = this.length.transform.parent.gameObject;
				RectTransform panelRect = base.GetComponent<RectTransform>();
				RDUtils.SizeDeltaY(panelRect, panelRect.sizeDelta.y - lengthField.GetComponent<RectTransform>().sizeDelta.y);
				lengthField.SetActive(false);
			}
		}

		/// <summary>
		/// Looks for CustomCharactersPath/&lt;name&gt;/&lt;name&gt;.json. For example, "Bob"
		/// resolves to .../Bob/Bob.json. If the folder is missing, nothing happens.
		/// </summary>
		private void LoadCustomCharacterFromCharactersFolder(string customCharName)
		{
			string folderPath = Path.Combine(LevelValidation.CustomCharactersPath, customCharName);
			if (RDDirectory.Exists(folderPath))
			{
				string jsonPath = Path.Combine(folderPath, customCharName + ".json");
				this.LoadCustomCharacterFromPath(jsonPath, true, true);
			}
		}

		/// <summary>
		/// Moves the current row to the room chosen in the dropdown, unless that room already holds
		/// four rows.
		/// </summary>
		public void RoomDropdownWasUpdated()
		{
			int room = this.currentLevelEvent.room;
			int value = this.room.value;
			if (room != value)
			{
				// All moves below happen inside a single SaveStateScope.
				using (new SaveStateScope(true, false, false))
				{
					// The target room differs from the current one, so this count never includes
					// the row being moved.
					int rowsInRoom = 0;
					foreach (LevelEvent_MakeRow levelEvent_MakeRow in this.editor.rowsData)
					{
						if (levelEvent_MakeRow.room == value)
						{
							rowsInRoom++;
						}
					}
					// Four rows is the room capacity. When the room is full, the dropdown snaps
					// back to the old room and a message is logged.
					if (rowsInRoom >= 4)
					{
						this.room.value = room;
						this.printe("room is full");
					}
					else
					{
						LevelEvent_MakeRow levelEvent_MakeRow2 = this.currentLevelEvent as LevelEvent_MakeRow;
						// eventControls_rows is indexed in parallel with rowsData, so the row's
						// position in rowsData locates its timeline controls.
						int index = this.editor.rowsData.IndexOf(levelEvent_MakeRow2);
						List<LevelEventControl_Base> movedRowControls = this.editor.eventControls_rows[index];
						this.currentLevelEvent.room = value;
						foreach (LevelEventControl_Base levelEventControl_Base in movedRowControls)
						{
							levelEventControl_Base.levelEvent.room = value;
							// Each control is reparented under the target room's container, with
							// worldPositionStays false so it keeps its local layout.
							levelEventControl_Base.transform.SetParent(this.tabSection_rows.container[value].transform, false);
						}
						// MoveRowVertically is called downward until it returns false, so the
						// moved row goes as far down as that method allows.
						while (this.editor.MoveRowVertically(this.currentLevelEvent as LevelEvent_MakeRow, VerticalDirection.Down))
						{
						}
						// Moving a row can shift the positions of other rows, so every control in
						// every row redraws.
						foreach (List<LevelEventControl_Base> rowControls in this.editor.eventControls_rows)
						{
							foreach (LevelEventControl_Base levelEventControl_Base2 in rowControls)
							{
								levelEventControl_Base2.UpdateUI();
							}
						}
						this.editor.tabSection_rows.ChangePage(value, false);
						this.tabSection_rows.UpdateUI();
						// Rebuilt last, so the "full" suffixes reflect the new row counts.
						this.UpdateRoomDropdown();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the four room options, numbered from 1. A room holding exactly four rows gets
		/// the full suffix. For example, rows in rooms 0, 0 and 1 give counts [2,1,0,0] and no
		/// suffixes. Every row's room must be between 0 and 3, or the count lookup throws.
		/// </summary>
		public void UpdateRoomDropdown()
		{
			this.room.ClearOptions();
			int room = this.currentLevelEvent.room;
			int[] rowCounts = new int[4];
			foreach (LevelEvent_MakeRow levelEvent_MakeRow in this.editor.rowsData)
			{
				rowCounts[levelEvent_MakeRow.room]++;
			}
			List<string> options = new List<string>();
			for (int i = 0; i < 4; i++)
			{
				string fullSuffix = "";
				if (rowCounts[i] == 4)
				{
					fullSuffix = RDString.Get("editor.MakeRow.fullRoomSuffix");
				}
				string roomName = RDString.Get("editor.roomIndex").Replace("[index]", (i + 1).ToString());
				options.Add(roomName + " " + fullSuffix);
			}
			this.room.AddOptions(options);
			// ClearOptions drops the selection, so it is restored to the event's room.
			this.room.value = room;
		}

		/// <summary>
		/// Copies every field of the row event into its widget. No widget reads back into the event
		/// here.
		/// </summary>
		public override void UpdateUIInternal(LevelEvent_Base levelEvent)
		{
			LevelEvent_MakeRow levelEvent_MakeRow = (LevelEvent_MakeRow)this.currentLevelEvent;
			RDEditorUtils.SetValue(this.rowTypeToggleGroup, levelEvent_MakeRow.rowType.ToString());
			RDEditorUtils.SetValue(this.playerToggleGroup, levelEvent_MakeRow.player.ToString());
			RDEditorUtils.SetValue(this.visibilityToggleGroup, (!levelEvent_MakeRow.hideAtStart) ? "show" : "hide");
			this.character.SetCharacter(levelEvent_MakeRow.character, levelEvent_MakeRow.customCharacterName);
			this.cpuMarker.SetCharacter(levelEvent_MakeRow.cpuMarker, null);
			this.UpdateCPUMarkerImage();
			// After a failed custom character load, the error and the character's name are shown,
			// and the container is pushed down to -69 to make space. Otherwise it stays at -54.
			if (levelEvent_MakeRow.failedLoadingCustomCharacter)
			{
				this.characterErrorText.text = RDString.Get("editor.MakeRow.customCharacter.failedLoading") + " " + levelEvent_MakeRow.customCharacterName;
				this.characterErrorText.font = RDString.GetAppropiateFontForString(this.characterErrorText.text);
				this.container.anchoredPosition = new Vector2(this.container.anchoredPosition.x, -69f);
			}
			else
			{
				this.characterErrorText.text = string.Empty;
				this.container.anchoredPosition = new Vector2(this.container.anchoredPosition.x, -54f);
			}
			this.volume.text = levelEvent_MakeRow.pulseSound.volume.ToString();
			this.offset.text = levelEvent_MakeRow.pulseSound.offset.ToString();
			// The sound popup's offset control is toggled by whether the pulse sound is an
			// external clip.
			this.editor.soundSettingsPopup.ToggleOffset(levelEvent_MakeRow.pulseSound.IsExternalClip());
			this.pitch.text = levelEvent_MakeRow.pulseSound.pitch.ToString();
			this.pan.text = levelEvent_MakeRow.pulseSound.pan.ToString();
			this.volumeSlider.value = levelEvent_MakeRow.pulseSound.volume;
			this.pitchSlider.value = levelEvent_MakeRow.pulseSound.pitch;
			this.panSlider.value = levelEvent_MakeRow.pulseSound.pan;
			RDEditorUtils.SetValueForEnumArray<SoundEffect>(this.pulseSound, RDEditorConstants.BeatSounds, levelEvent_MakeRow.pulseSound.filename);
			this.pulseSoundStatus.text = string.Empty;
			if (this.updateRoomDropdown)
			{
				this.UpdateRoomDropdown();
			}
			this.updateRoomDropdown = true;
			// A null length is shown as 7.
			this.length.text = (levelEvent_MakeRow.length ?? 7).ToString();
		}

		/// <summary>
		/// Writes the widgets into the event. It does nothing while the panel is inactive in the
		/// hierarchy.
		/// </summary>
		protected override void SaveInternal(LevelEvent_Base levelEvent)
		{
			if (!base.gameObject.activeInHierarchy)
			{
				return;
			}
			LevelEvent_MakeRow data = (LevelEvent_MakeRow)levelEvent;
			RowType enumValueFromActiveToggle = RDEditorUtils.GetEnumValueFromActiveToggle<RowType>(this.rowTypeToggleGroup, RowType.Classic);
			// Changing the row type of a selected row that already has events asks for
			// confirmation. The dialog answers later, so the rest of this save runs with the old
			// type still stored. Option 1 deletes all of that row's event controls and then
			// applies the type. Any other choice resets the toggle to the stored type.
			if (data.rowType != enumValueFromActiveToggle)
			{
				List<LevelEventControl_Base> rowControlsList = this.editor.eventControls_rows[this.editor.selectedRowIndex];
				if (rowControlsList.Count > 0)
				{
					string arg = ((enumValueFromActiveToggle != RowType.Classic) ? RDString.Get("editor.MakeRow.oneshot") : RDString.Get("editor.MakeRow.classic"));
					arg = "<color=#1161FFFF>" + arg + "</color>";
					string arg2 = RDString.Get("editor.MakeRow.dialog.changeRowType").Replace("[rowType]", arg);
					string arg3 = RDString.Get("editor.MakeRow.dialog.change").Replace("[rowType]", arg);
					string arg4 = RDString.Get("editor.dialog.cancel");
					this.editor.dialog.Show(arg2, new string[]
					{
						arg4,
						arg3
					}, delegate(int option)
					{
						this.editor.dialog.Hide(delegate
						{
							if (option == 1)
							{
								using (new SaveStateScope(true, false, false))
								{
									// Deletes the first control each time until the list is empty.
									while (rowControlsList.Count > 0)
									{
										this.editor.DeleteEventControl(rowControlsList[0], false, false);
									}
								}
								data.rowType = enumValueFromActiveToggle;
								this.tabSection_rows.UpdateUI();
							}
							else
							{
								RDEditorUtils.SetValue(this.rowTypeToggleGroup, data.rowType.ToString());
							}
						});
					});
				}
				else
				{
					data.rowType = enumValueFromActiveToggle;
				}
			}
			data.player = RDEditorUtils.GetEnumValueFromActiveToggle<RDPlayer>(this.playerToggleGroup, RDPlayer.P1);
			data.hideAtStart = (RDEditorUtils.GetValueFromActiveToggle(this.visibilityToggleGroup) == "hide");
			data.cpuMarker = this.cpuMarker.character;
			// The old character is kept so its default pulse sound can be compared below.
			Character character = data.character;
			// Custom from the picker is accepted only if the event already has a custom name.
			// Otherwise the character stays unchanged.
			if (this.character.character != Character.Custom)
			{
				data.character = this.character.character;
			}
			else if (!string.IsNullOrEmpty(data.customCharacterName))
			{
				data.character = Character.Custom;
			}
			// On a character change, a pulse sound still set to the old character's default is
			// swapped for the new character's default. Both names drop their first three letters,
			// so "sndShaker" becomes "Shaker". Characters without a default use sndShaker. A sound
			// the user picked by hand is left alone.
			if (character != data.character)
			{
				string pulse = GC.defaultCharacterPulseSounds.ContainsKey(character) ? GC.defaultCharacterPulseSounds[character] : "sndShaker";
				pulse = pulse.Remove(0, 3);
				string pulse2 = GC.defaultCharacterPulseSounds.ContainsKey(data.character) ? GC.defaultCharacterPulseSounds[data.character] : "sndShaker";
				pulse2 = pulse2.Remove(0, 3);
				if (data.pulseSound.filename == pulse && pulse != pulse2)
				{
					this.isUpdatingUI = true;
					data.pulseSound.filename = pulse2;
					// isUpdatingUI is raised while the dropdown is set from code.
					RDEditorUtils.SetValueForEnumArray<SoundEffect>(this.pulseSound, RDEditorConstants.BeatSounds, data.pulseSound.filename);
					this.isUpdatingUI = false;
				}
			}
			else
			{
				// The dropdown's sound is read back only when the character did not change in this
				// save.
				data.pulseSound.filename = RDEditorUtils.GetCurrentSound(this.pulseSound, RDEditorConstants.BeatSounds);
			}
			// Text that is not a number leaves the previous offset unchanged.
			if (int.TryParse(this.offset.text, out int offsetValue))
			{
				data.pulseSound.offset = offsetValue;
			}
			data.pulseSound.volume = this.GetNewValue(data.pulseSound.volume, this.volume, this.volumeSlider);
			data.pulseSound.pitch = this.GetNewValue(data.pulseSound.pitch, this.pitch, this.pitchSlider);
			data.pulseSound.pan = this.GetNewValue(data.pulseSound.pan, this.pan, this.panSlider);
			data.pulseSound.Validate();
			// Text that is not an integer gives null.
			data.length = ((!int.TryParse(this.length.text, out var _)) ? null : new int?(int.Parse(this.length.text)));
			// Only lengths 1 to 6 are stored. Values below 1, or 7 and above, become null, which
			// the game treats as 7. For example, "4" stays 4 and "9" becomes null. A null length
			// fails both comparisons and stays null.
			if (data.length < 1 || data.length >= 7)
			{
				data.length = null;
			}
			// Keeps the refresh below from rebuilding the room dropdown.
			this.updateRoomDropdown = false;
			this.UpdateUIInternal(levelEvent);
		}

		/// <summary>
		/// An empty result from the audio picker leaves the sound unchanged. Otherwise the chosen
		/// path becomes the filename.
		/// </summary>
		public void ShowSelectorForPulseSound()
		{
			string soundPath = RDEditorUtils.ShowFileSelectorForAudio(RDString.Get("editor.dialog.selectBeatSound"), -1L, false);
			if (!string.IsNullOrEmpty(soundPath))
			{
				(this.currentLevelEvent as LevelEvent_MakeRow).pulseSound.filename = soundPath;
				this.UpdateUI(this.currentLevelEvent);
			}
		}

		/// <summary>
		/// Needs a saved level path. It pauses the editor, then opens a single-file JSON picker;
		/// the first selection, or null, is passed on.
		/// </summary>
		public void ShowSelectorForCustomCharacter()
		{
			if (string.IsNullOrEmpty(this.editor.openedFilePath))
			{
				RDEditorUtils.AskUserToSaveLevel(RDString.Get("editor.dialog.saveBeforeImporting"));
				return;
			}
			scnEditor.PauseIfUnpaused();
			ExtensionFilter[] extensions = new ExtensionFilter[]
			{
				new ExtensionFilter(RDString.Get("editor.dialog.jsonFileFormat"), GC.SupportedJSONFiles)
			};
			string[] selectedPaths = StandaloneFileBrowser.OpenFilePanel(RDString.Get("editor.dialog.selectCustomCharacter"), scnEditor.GetLastUsedFolder(), extensions, false);
			string jsonPath = (selectedPaths == null || selectedPaths.Length == 0) ? null : selectedPaths[0];
			this.LoadCustomCharacterFromPath(jsonPath, false, false);
		}

		/// <summary>
		/// The sprite key is the marker's name plus "1", so Otto looks up "Otto1". With no matching
		/// entry, the previous sprite stays. The label's right offset is -20, or 0 for BlankCPU.
		/// </summary>
		public void UpdateCPUMarkerImage()
		{
			Dictionary<string, Sprite> markersDict = RowEntity.markersDict;
			string markerKey = this.cpuMarker.character.ToString() + "1";
			if (markersDict.ContainsKey(markerKey))
			{
				this.cpuMarkerImage.sprite = markersDict[markerKey];
				this.cpuMarkerImage.rectTransform.sizeDelta = this.cpuMarkerImage.sprite.rect.size;
			}
			this.cpuLabelTrans.offsetMax = this.cpuLabelTrans.offsetMax.WithX((this.cpuMarker.character != Character.BlankCPU) ? -20 : 0);
		}

		/// <summary>
		/// On success, the event becomes Custom, named after the JSON file without its extension
		/// (".../Bob.json" gives "Bob"). Its row header is reloaded, beats are unmuted, and the
		/// rows tab and panel refresh. On failure, nothing changes.
		/// </summary>
		public void LoadCustomCharacterFromPath(string ccJsonPath, bool placeFilesInSubFolder = false, bool fromCustomCharactersFolder = false)
		{
			if (RDEditorUtils.InitializeCustomCharacterFromPath(ccJsonPath, placeFilesInSubFolder, fromCustomCharactersFolder, true))
			{
				LevelEvent_MakeRow levelEvent_MakeRow = this.currentLevelEvent as LevelEvent_MakeRow;
				levelEvent_MakeRow.character = Character.Custom;
				levelEvent_MakeRow.customCharacterName = Path.GetFileNameWithoutExtension(ccJsonPath);
				levelEvent_MakeRow.UpdateCustomCharacter(false, true);
				(this.currentLevelEvent as LevelEvent_MakeRow).muteBeats = false;
				this.editor.tabSection_rows.UpdateUI();
				this.UpdateUI(this.currentLevelEvent);
			}
		}
	}
}
