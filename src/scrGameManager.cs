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

	public static void LoadSavedVolumes()
	{
		throw new NotImplementedException("gap");
	}

	public static void ToggleFullMute(bool mute)
	{
		throw new NotImplementedException("gap");
	}
}
