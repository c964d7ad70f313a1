/*
 * Edits a set-game-sound event in the inspector through a sound-type dropdown and a pool of
 * per-sound rows, each with a filename field, a used toggle, a settings button and a browse
 * button. Awake builds the rows once and wires them up. UpdateUIInternal shows, labels and stacks
 * as many rows as the chosen type has sounds, then sizes the panel. SaveInternal writes the
 * dropdown, the filenames and the shared audio-settings popup back into the event.
 * currentSoundIndex picks which sound the popup edits, with -1 meaning every sound, and
 * lastSoundTypeOrGroup records the type already applied so that a changed type is noticed and the
 * sound list is rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor;

public class InspectorPanel_SetGameSound : InspectorPanel
{
	/// <summary>
	/// Y of the top row when the sound is a group; a single sound sits higher, at -38.
	/// </summary>
	private const float firstGroupSoundAnchorY = -54f;

	private const float ungroupedSoundAnchorY = -38f;

	private const float groupSoundYOffset = -36f;

	private const float groupSoundUnusedYOffset = -18f;

	/// <summary>
	/// Panel height with one row showing; each further group row adds its own step, 36 if used or
	/// 18 if not.
	/// </summary>
	private const float panelRTStartHeight = 94f;

	public Dropdown gameSound;

	public GameObject baseSoundFieldGO;

	/// <summary>
	/// One loader per pooled row, indexed the same way as the event's sounds array; fieldsToInit
	/// caps how many sounds a type can show or save.
	/// </summary>
	private SoundFieldFileLoader[] fileLoaders;

	/// <summary>
	/// Dropdown options in order: the dropdown value is an index into this array, both when Awake
	/// fills it and when SaveInternal reads it back.
	/// </summary>
	private GameSoundType[] availableGameSounds = new GameSoundType[15]
	{
		GameSoundType.ClapSoundP2Hit,
		GameSoundType.ClapSoundP2Miss,
		GameSoundType.BigMistake,
		GameSoundType.SmallMistake,
		GameSoundType.VictoryProceed,
		GameSoundType.ClapSoundP1Classic,
		GameSoundType.RestoreNonClassicFailMeter,
		GameSoundType.ClapP2HitHolding,
		GameSoundType.ClapSoundP1Classic2,
		GameSoundType.HeartMonitorBeep,
		GameSoundType.ClapSoundP1Classic,
		GameSoundType.ClapSoundP1Classic,
		GameSoundType.ClapSoundP1Classic,
		GameSoundType.PlanetEnding,
		GameSoundType.ClapSoundP2Classic
	};

	/// <summary>
	/// Must be set before Awake runs, which creates this many rows.
	/// </summary>
	public int fieldsToInit = 8;

	public GameObject setAllGO;

	[System.NonSerialized]
	public int currentSoundIndex;

	public InputField volume;

	public InputField offset;

	public InputField pitch;

	public InputField pan;

	public Slider volumeSlider;

	public Slider pitchSlider;

	public Slider panSlider;

	public Text songStatus;

	/// <summary>
	/// Type last applied through ChangeSoundOrGroupType; when the event's type or the dropdown
	/// differs from it, that method runs again.
	/// </summary>
	private GameSoundType lastSoundTypeOrGroup;

	public Dictionary<GameSoundType, GameSoundType[]> gameSoundGroups => RDEditorConstants.gameSoundGroups;

	public bool SoundTypeIsGroup(GameSoundType t)
	{
		return RDEditorUtils.SoundTypeIsGroup(t);
	}

	private bool applySettingsToWholeGroup => currentSoundIndex == -1;

	private void Awake()
	{
		base.Awake();
		AddOnEditListeners(null, gameSound);
		fileLoaders = new SoundFieldFileLoader[fieldsToInit];
		for (int i = 0; i < fieldsToInit; i++)
		{
			// Row 0 reuses the template object already in the panel; the other rows are clones
			// parented to this panel.
			GameObject gameObject = ((i != 0) ? Object.Instantiate(baseSoundFieldGO, base.transform) : baseSoundFieldGO);
			SoundFieldFileLoader soundFieldFileLoader = gameObject.GetComponent<SoundFieldFileLoader>();
			fileLoaders[i] = soundFieldFileLoader;
			AddOnEditListeners(null, soundFieldFileLoader.filename);
			// A per-iteration copy is needed because the lambdas below would otherwise all see the
			// shared loop variable's final value.
			int buttonIndex = i;
			// Flipping used changes the row layout, so the whole UI is redrawn.
			soundFieldFileLoader.labelButton.onClick.AddListener(delegate
			{
				LevelEvent_SetGameSound levelEvent_SetGameSound = currentLevelEvent as LevelEvent_SetGameSound;
				SoundData soundData = levelEvent_SetGameSound.sounds[buttonIndex];
				soundData.used = !soundData.used;
				UpdateUI(levelEvent_SetGameSound);
				LevelEditorPlaySound("sndButtonRadio");
			});
			soundFieldFileLoader.settingsButton.onClick.AddListener(delegate
			{
				ShowAudioSettingsAndSetTarget(soundFieldFileLoader.settingsButton.GetComponent<RectTransform>(), buttonIndex);
			});
			soundFieldFileLoader.browseButton.onClick.AddListener(delegate
			{
				ShowFileSelector(buttonIndex);
			});
			// Rows line up with the first row's X and step down 36 each from -54 (row 2 lands at
			// -126). All rows start hidden until UpdateUIInternal shows the ones it needs.
			RDUtils.AnchorPosX(soundFieldFileLoader.rect, fileLoaders[0].rect.anchoredPosition.x);
			RDUtils.AnchorPosY(soundFieldFileLoader.rect, -54f + -36f * (float)i);
			soundFieldFileLoader.gameObject.SetActive(false);
		}
		// Previews the edited sound whenever an audio-setting field changes, except in whole-group
		// mode, where there is no single sound to play.
		AddOnEditListeners(delegate
		{
			if (base.gameObject.activeSelf && playSoundOnEdit)
			{
				if (applySettingsToWholeGroup)
				{
					return;
				}
				string scriptName = "GameplaySoundsParent";
				LevelEvent_SetGameSound levelEvent_SetGameSound = currentLevelEvent as LevelEvent_SetGameSound;
				// Picks the playback parent by sound type; any type not listed uses
				// GameplaySoundsParent.
				switch (levelEvent_SetGameSound.soundType)
				{
				case GameSoundType.SmallMistake:
				case GameSoundType.BigMistake:
					scriptName = "MistakesParent";
					break;
				case GameSoundType.Hand1PopSound:
					scriptName = "PlayerOneHandPops";
					break;
				case GameSoundType.Hand2PopSound:
					scriptName = "PlayerTwoHandPops";
					break;
				case GameSoundType.HeartExplosion:
					scriptName = "HeartExplosion00";
					break;
				case GameSoundType.HeartExplosion2:
					scriptName = "HeartExplosion01";
					break;
				case GameSoundType.HeartExplosion3:
					scriptName = "HeartExplosion02";
					break;
				case GameSoundType.FreezeshotSound:
				case GameSoundType.BurnshotSound:
				case GameSoundType.HoldshotSound:
					scriptName = "SpecialOneshotCues";
					break;
				}
				// For a group, the selected row's subtype and data are previewed; otherwise the
				// event's own type and its only sound.
				GameSoundType soundType = (SoundTypeIsGroup(levelEvent_SetGameSound.soundType) ? levelEvent_SetGameSound.sounds[currentSoundIndex].groupSubtype : levelEvent_SetGameSound.soundType);
				SoundData soundData = (SoundTypeIsGroup(levelEvent_SetGameSound.soundType) ? levelEvent_SetGameSound.sounds[currentSoundIndex] : levelEvent_SetGameSound.sounds[0]);
				// A copy is played so that filling in the default filename below never writes into
				// the event.
				SoundData soundData2 = new SoundData(usePriority: true);
				soundData2.CopyFrom(soundData);
				if (RDUtils.IsNullOrEmpty(soundData2.filename))
				{
					soundData2.filename = RDGameSounds.defaultSounds[soundType].filename;
				}
				soundData2.PlayImmediately(scriptName);
			}
		}, offset, volume, pitch, pan, volumeSlider, pitchSlider, panSlider);
		RDEditorUtils.AddOptionsWithEnumArray(gameSound, availableGameSounds, translationPrefix: true);
	}

	/// <summary>
	/// Redraws the panel from the event: it syncs the tracked type, hides every row, then shows one
	/// row per sound (the group size, or 1) and stacks them from the top down.
	/// </summary>
	public override void UpdateUIInternal(LevelEvent_Base levelEvent)
	{
		LevelEvent_SetGameSound levelEvent_SetGameSound = (LevelEvent_SetGameSound)levelEvent;
		GameSoundType soundType = levelEvent_SetGameSound.soundType;
		if (lastSoundTypeOrGroup != soundType)
		{
			// reInitSoundData is false because the event's sounds already belong to this type, so
			// only the tracked type is updated.
			ChangeSoundOrGroupType(levelEvent_SetGameSound, soundType, reInitSoundData: false);
		}
		gameSound.value = System.Array.IndexOf(availableGameSounds, soundType);
		bool isGroup = SoundTypeIsGroup(soundType);
		setAllGO.SetActive(isGroup);
		// This count must not exceed fieldsToInit, since the rows come from the fixed pool.
		int fieldCount = (isGroup ? gameSoundGroups[soundType].Length : 1);
		float anchorY = (isGroup ? (-54f) : (-38f));
		float panelHeight = 94f;
		SoundFieldFileLoader[] loaders = fileLoaders;
		for (int i = 0; i < loaders.Length; i++)
		{
			loaders[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < fieldCount; j++)
		{
			SoundFieldFileLoader soundFieldFileLoader = fileLoaders[j];
			soundFieldFileLoader.gameObject.SetActive(true);
			RDUtils.AnchorPosY(soundFieldFileLoader.rect, anchorY);
			bool used = levelEvent_SetGameSound.sounds[j].used;
			soundFieldFileLoader.ShowLabel(used);
			if (isGroup)
			{
				GameSoundType groupType;
				// The P2 hold groups take their row labels from the member list of the matching P1
				// hold group.
				switch (soundType)
				{
				case GameSoundType.ClapSoundHoldP2:
					groupType = GameSoundType.ClapSoundHold;
					break;
				case GameSoundType.PulseSoundHoldP2:
					groupType = GameSoundType.PulseSoundHold;
					break;
				default:
					groupType = soundType;
					break;
				}
				soundFieldFileLoader.SetTextFromSoundType(gameSoundGroups[groupType][j]);
				// A used row takes a full 36 step and an unused one a collapsed 18. For used,
				// unused, used, the rows sit at -54, -90 and -108, and the height is 94 + 18 + 36
				// = 148, because the first row's step is already in the base height.
				float yOffset = (used ? (-36f) : (-18f));
				anchorY += yOffset;
				if (j > 0)
				{
					panelHeight -= yOffset;
				}
			}
			string text = levelEvent_SetGameSound.sounds[j].filename;
			soundFieldFileLoader.filename.text = text;
		}
		// A single sound has no used toggle, so the first row's label button is hidden.
		fileLoaders[0].HideLabelButton(!isGroup);
		RDUtils.SizeDeltaY(content, panelHeight);
	}

	/// <summary>
	/// Sets the event's type and records it. With reInitSoundData it also replaces sounds with
	/// fresh defaults, one per group member or a single one, and drops the previous data.
	/// </summary>
	public void ChangeSoundOrGroupType(LevelEvent_SetGameSound data, GameSoundType newSoundTypeOrGroup, bool reInitSoundData = true)
	{
		data.soundType = newSoundTypeOrGroup;
		GameSoundType[] soundTypes = (SoundTypeIsGroup(newSoundTypeOrGroup) ? gameSoundGroups[newSoundTypeOrGroup] : new GameSoundType[1] { newSoundTypeOrGroup });
		if (reInitSoundData)
		{
			int count = soundTypes.Length;
			data.sounds = new SoundData[count];
			for (int i = 0; i < count; i++)
			{
				SoundData soundData = new SoundData(usePriority: true);
				// Only group entries get a subtype; a single sound keeps the default, which
				// LevelEvent_SetGameSound.Run reads as "use soundType".
				if (count > 1)
				{
					soundData.groupSubtype = soundTypes[i];
				}
				data.sounds[i] = soundData;
			}
		}
		lastSoundTypeOrGroup = newSoundTypeOrGroup;
	}

	/// <summary>
	/// Fills the settings popup from the selected sound, or, in whole-group mode, from the values
	/// that every sound shares.
	/// </summary>
	public void UpdateAudioSettingsPopupToCurrentIndex(LevelEvent_SetGameSound data)
	{
		SoundData soundData = new SoundData(usePriority: true);
		if (!applySettingsToWholeGroup)
		{
			soundData = data.sounds[currentSoundIndex];
			GameSoundType soundType = (SoundTypeIsGroup(data.soundType) ? soundData.groupSubtype : data.soundType);
			editor.soundSettingsPopup.ToggleOffset(SoundUsesOffset(soundData, soundType));
			// Coroutines can only start on an active GameObject, hence the hierarchy check; with
			// no filename the status text is cleared.
			if (!string.IsNullOrEmpty(soundData.filename) && base.gameObject.activeInHierarchy)
			{
				StartCoroutine(CheckFileStatus(soundData.filename));
			}
			else
			{
				songStatus.text = "";
			}
		}
		else
		{
			// Volume, pitch and pan are each taken from the first sound only when all sounds
			// agree; otherwise the new SoundData's default stays. For example, volumes 100, 100
			// and 80 leave the volume at its default, while matching pitches are still shown.
			SoundData firstSound = data.sounds[0];
			bool sameVolume = true;
			bool samePitch = true;
			bool samePan = true;
			for (int i = 1; i < data.sounds.Length; i++)
			{
				SoundData otherSound = data.sounds[i];
				if (sameVolume && otherSound.volume != firstSound.volume)
				{
					sameVolume = false;
				}
				if (samePitch && otherSound.pitch != firstSound.pitch)
				{
					samePitch = false;
				}
				if (samePan && otherSound.pan != firstSound.pan)
				{
					samePan = false;
				}
			}
			if (sameVolume)
			{
				soundData.volume = firstSound.volume;
			}
			if (samePitch)
			{
				soundData.pitch = firstSound.pitch;
			}
			if (samePan)
			{
				soundData.pan = firstSound.pan;
			}
			// Offset is never edited for the whole group at once.
			editor.soundSettingsPopup.ToggleOffset(show: false);
			songStatus.text = "";
		}
		volume.text = soundData.volume.ToString();
		offset.text = soundData.offset.ToString();
		pitch.text = soundData.pitch.ToString();
		pan.text = soundData.pan.ToString();
		volumeSlider.value = soundData.volume;
		pitchSlider.value = soundData.pitch;
		panSlider.value = soundData.pan;
	}

	/// <summary>
	/// Loads the file only to report how it loaded, and shows the localized name of the load type.
	/// </summary>
	public IEnumerator CheckFileStatus(string filename)
	{
		CoroutineWithData loadAudio = new CoroutineWithData(this, RDEditorUtils.AudioClipFromFilename(filename, padSilence: true, enforceSimfileWhitelist: false));
		yield return loadAudio.coroutine;
		RDAudioLoadType type = ((RDAudioLoadResult)loadAudio.result).type;
		songStatus.text = RDString.GetEnumValue(type);
	}

	/// <summary>
	/// Skipped while the panel is hidden. A changed dropdown type rebuilds sounds with defaults.
	/// Otherwise the filenames from every row, and the popup values if the popup is open, are
	/// written back. The UI is redrawn in both cases.
	/// </summary>
	protected override void SaveInternal(LevelEvent_Base levelEvent)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		LevelEvent_SetGameSound levelEvent_SetGameSound = (LevelEvent_SetGameSound)levelEvent;
		GameSoundType gameSoundType = availableGameSounds[gameSound.value];
		if (lastSoundTypeOrGroup != gameSoundType)
		{
			ChangeSoundOrGroupType(levelEvent_SetGameSound, gameSoundType);
		}
		else
		{
			levelEvent_SetGameSound.soundType = availableGameSounds[gameSound.value];
			// Assumes one visible row per sound, matched index for index.
			for (int k = 0; k < levelEvent_SetGameSound.sounds.Length; k++)
			{
				levelEvent_SetGameSound.sounds[k].filename = fileLoaders[k].filename.text;
			}
			if (editor.soundSettingsPopup.gameObject.activeSelf)
			{
				// Group mode updates volume, pitch and pan on every sound and leaves offset alone.
				if (applySettingsToWholeGroup)
				{
					SoundData[] sounds = levelEvent_SetGameSound.sounds;
					foreach (SoundData soundData in sounds)
					{
						soundData.volume = GetNewValue(soundData.volume, this.volume, volumeSlider);
						soundData.pitch = GetNewValue(soundData.pitch, pitch, pitchSlider);
						soundData.pan = GetNewValue(soundData.pan, pan, panSlider);
						soundData.Validate();
					}
				}
				else
				{
					SoundData sound = levelEvent_SetGameSound.sounds[currentSoundIndex];
					sound.filename = fileLoaders[currentSoundIndex].filename.text;
					// Text that does not parse as an int keeps the existing offset.
					if (int.TryParse(offset.text, out int offsetValue))
					{
						sound.offset = offsetValue;
					}
					sound.volume = GetNewValue(sound.volume, this.volume, volumeSlider);
					sound.pitch = GetNewValue(sound.pitch, pitch, pitchSlider);
					sound.pan = GetNewValue(sound.pan, pan, panSlider);
					sound.Validate();
				}
			}
		}
		UpdateUIInternal(levelEvent);
	}

	public void ShowFileSelector(int soundIndex)
	{
		// An empty result, such as when nothing is chosen, leaves the filename unchanged.
		string text = RDEditorUtils.ShowFileSelectorForAudio(RDString.Get("editor.dialog.selectSound"), -1L, enforceSimfileWhitelist: false);
		LevelEvent_SetGameSound levelEvent_SetGameSound = (LevelEvent_SetGameSound)currentLevelEvent;
		if (!string.IsNullOrEmpty(text))
		{
			levelEvent_SetGameSound.sounds[soundIndex].filename = text;
			UpdateUI(levelEvent_SetGameSound);
		}
	}

	/// <summary>
	/// currentSoundIndex must be set before the popup is filled, because filling the popup reads
	/// it.
	/// </summary>
	public void ShowAudioSettingsAndSetTarget(RectTransform button, int targetIndex)
	{
		editor.soundSettingsPopup.Toggle(button);
		currentSoundIndex = targetIndex;
		UpdateAudioSettingsPopupToCurrentIndex((LevelEvent_SetGameSound)editor.selectedControl.levelEvent);
	}

	public void ShowAudioSettingsForWholeGroup(RectTransform button)
	{
		editor.soundSettingsPopup.Toggle(button);
		currentSoundIndex = -1;
		UpdateAudioSettingsPopupToCurrentIndex((LevelEvent_SetGameSound)editor.selectedControl.levelEvent);
	}

	/// <summary>
	/// Offset applies only to a non-empty external clip, and never to hand pops or mistake sounds.
	/// </summary>
	private bool SoundUsesOffset(SoundData sound, GameSoundType soundType)
	{
		if (!RDUtils.IsNullOrEmpty(sound.filename) && sound.IsExternalClip() && soundType != GameSoundType.Hand1PopSound && soundType != GameSoundType.Hand2PopSound && soundType != GameSoundType.SmallMistake)
		{
			return soundType != GameSoundType.BigMistake;
		}
		return false;
	}
}
