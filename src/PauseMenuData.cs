/*
 * Asset listing the pause menu modes. Lookups by mode name scan the array and return the first
 * match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PauseMenuData : ScriptableObject
{
	public PauseMenuModeData[] modes = new PauseMenuModeData[0];

	public PauseMenuModeData GetModeByName(PauseModeName name)
	{
		return Array.Find(modes, mode => mode.name == name);
	}

	public List<PauseMenuContentData> GetModeContents(PauseModeName name)
	{
		// Copies the contents into a new list. An unknown name finds null and throws on this line.
		return new List<PauseMenuContentData>(GetModeByName(name).contents);
	}
}
