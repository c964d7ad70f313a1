/*
 * Holds the game-manager singleton, set in Awake, along with scene references and entity pools. It
 * also has static helpers that write the saved volumes and the mute state into the shared audio
 * mixer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class scrGameManager : MonoBehaviour
{
	public static scrGameManager instance;

	public static bool muteInBackground;

	public Transform parentContainer;

	public Camera hudCamera;

	public RDCamera hudRDCamera;

	public RDInk ink;

	public RDInk inkDialogue;

	public List<Entity> entityPool = new List<Entity>();

	public List<InvisibleEntity> invisibleEntityPool = new List<InvisibleEntity>();

	private void Awake()
	{
		instance = this;
	}

	static readonly string[] volumeNames = { "Global", "Music", "Gameplay", "Interface", "Dialogue", "Ambience", "Beatsounds", "Hitsounds", "CountingVoice", "Cuesounds", "Feedback" };

	public static void LoadSavedVolumes()
	{
		foreach (string name in volumeNames)
		{
			int volume = Persistence.GetVolume(name);
			// Turns a saved level into decibels on the mixer parameter named name+"Volume". For
			// example, 10 gives 20·log10(1)=0 dB, 5 gives about -6.02 dB, and 0 or less gives -80
			// dB.
			RDConstants.data.audioMixer.SetFloat(name + "Volume", volume > 0 ? 20f * (float)Math.Log10(volume / 10f) : -80f);
		}
		muteInBackground = Persistence.GetMuteInBackground();
	}

	public static void ToggleFullMute(bool mute)
	{
		// Unmuting sets MasterVolume back to 0 dB, whatever the saved levels are.
		RDConstants.data.audioMixer.SetFloat("MasterVolume", mute ? -80f : 0f);
	}
}
