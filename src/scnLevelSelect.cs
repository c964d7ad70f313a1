/*
 * Runs the level-select scene. On start it takes the first entry of GC.levelMetadata, builds a
 * SelectableCharacter for it on a new GameObject and shows it on the heart monitor at normal speed
 * and difficulty. Each frame a cancel press does one of three things. It closes the pause menu if
 * that is open. Otherwise, while controls are locked, it hides the heart monitor and unlocks them
 * when the hide calls back. Otherwise it opens the pause menu. Static and instance helpers play
 * interface sounds and fade out ambiences and the song.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class scnLevelSelect : scnBase
{
	/// <summary>
	/// The `as` cast gives null while the current scnBase instance is some other scene type.
	/// </summary>
	public new static scnLevelSelect instance => scnBase.instance as scnLevelSelect;

	public GameObject cameraObject;

	public Tween camMoveXTween;

	public AudioListener listener;

	public Text patientQuote;

	public bool controlsAreLocked;

	public HeartMonitor heartMonitor;

	public RDPauseMenu pauseMenu;

	private new void Awake()
	{
		base.Awake();
		_instance = this;
	}

	private new void Start()
	{
		base.Start();
		// First() throws InvalidOperationException when levelMetadata is empty, so this scene
		// needs at least one level entry.
		KeyValuePair<Level, LevelMetadata> level = GC.levelMetadata.First();
		SelectableCharacter character = new GameObject(level.Key.ToString()).AddComponent<SelectableCharacter>();
		character.levels[Difficulty.Normal] = level.Key;
		// Portraits fall back to the characters list when the metadata has none.
		character.portraitsNormal = level.Value.portraits ?? level.Value.characters;
		character.bpmNormal = level.Value.bpm;
		character.isBossLevel = level.Value.type == LevelType.Boss;
		heartMonitor.Show(character, HeartMonitor.LevelSpeed.Normal, Difficulty.Normal);
		pauseMenu.Initialize();
	}

	private new void Update()
	{
		base.Update();
		if (!RDInput.cancelPress)
		{
			return;
		}
		if (pauseMenu.showing)
		{
			HidePauseMenu();
		}
		else if (controlsAreLocked)
		{
			// Controls stay locked until Hide runs its callback, so further cancel presses keep
			// going to Hide rather than opening the pause menu.
			heartMonitor.Hide(() => controlsAreLocked = false);
		}
		else
		{
			pauseMenu.Show();
		}
	}

	public static void LevelSelectPlaySound(string sound, float volume = 1f, float pitch = 1f, float pan = 0f)
	{
		scrConductor.PlayImmediately(sound, volume, RDUtils.GetMixerGroup("InterfaceSoundsParent"), pitch, pan);
	}

	public void GoToLevelSequence(string level)
	{
		// Locking first means a cancel press during the transition hides the heart monitor instead
		// of opening the pause menu.
		controlsAreLocked = true;
		GoToLevel(level);
	}

	public void HidePauseMenu()
	{
		pauseMenu.Hide();
	}

	public void StopAllAmbiences(float fadeDuration)
	{
		foreach (RDAmbienceAudioSource ambience in FindObjectsOfType<RDAmbienceAudioSource>())
		{
			ambience.FadeOut(fadeDuration);
		}
	}

	public void MusicFadeOut(float duration)
	{
		// With no conductor or no current song this does nothing, because of the null-conditional
		// calls.
		scrConductor.instance?.currentSong?.DOFade(0f, duration);
	}
}
