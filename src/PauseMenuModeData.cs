/*
 * Serializable settings for one pause menu mode, found by its name field, with its row contents
 * and its category and detail flags.
 */
using System;
using UnityEngine;

[Serializable]
public class PauseMenuModeData
{
	public PauseModeName name;
	public string localizedText;
	public string defaultCategoryLocalizationKey;
	public Sprite categoryIcon;
	public bool useCategories;
	public bool useLevelDetail;
	public PauseMenuContentData[] contents = new PauseMenuContentData[0];
}
