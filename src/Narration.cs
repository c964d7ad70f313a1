/*
 * Decides whether spoken feedback is allowed and formats it. The master flag is loaded from
 * persistence, and CheckCategoryEnabled adds separate settings for subtitles and descriptions.
 * Every Say overload ends in one method that joins the text with its value, element type, list
 * position and description. The result is written to the Unity log, tagged when SAPI or queued
 * mode applies. NarrateRowInfo builds a row summary and sends it as a notification.
 */
using System;
using System.Linq;
using RDLevelEditor;
using UnityEngine;

public static class Narration
{
	public static string instructions;

	static bool enabled;

	static bool sapi;

	public static bool IsAvailable => true;
	public static bool IsEnabled => enabled;

	public static void LoadNarration(bool playFeedback = true)
	{
		// Loading never writes the setting; ForceNarrationOn is the method here that can save it.
		enabled = Persistence.GetNarration();
		if (playFeedback)
		{
			PlayNarrationFeedback(enabled);
		}
	}

	public static void ForceNarrationOn(bool save)
	{
		enabled = true;
		if (save)
		{
			Persistence.SetNarration(true);
		}
	}

	public static void ToggleSAPI(bool on)
	{
		sapi = on;
	}

	public static void PlayNarrationFeedback(bool on)
	{
		// The feedback goes through the Navigation category, so turning narration off says
		// nothing, because the check already sees it disabled.
		Say(RDString.GetJoined("pauseMenu.Narration", on ? "pauseMenu.on" : "pauseMenu.off"), NarrationCategory.Navigation);
	}

	public static bool CheckCategoryEnabled(NarrationCategory category)
	{
		switch (category)
		{
			case NarrationCategory.Subtitles:
				// Subtitles and descriptions need both the master switch and their own setting;
				// every other category needs only the master switch.
				return IsEnabled && Persistence.GetNarrateSubtitles();
			case NarrationCategory.Description:
				return IsEnabled && Persistence.GetNarrateDescriptions();
			default:
				return IsEnabled;
		}
	}

	public static void Say(string text, NarrationCategory category, bool interrupt = true, params NarrationActionName[] actions)
	{
		// -1 and ElementType.None mark the position and element as absent, so only the text is
		// spoken.
		Say(text, category, -1, -1, ElementType.None, null, null, interrupt, actions);
	}

	public static void Say(string text, NarrationCategory category, int itemIndex, int itemsLength, ElementType elementType, object value, string description, bool interrupt, params NarrationActionName[] actions)
	{
		if (!CheckCategoryEnabled(category) || string.IsNullOrEmpty(text))
		{
			return;
		}
		// Empty parts are dropped before joining: text "Volume", value 5, item 2 of 4 and no
		// element give "Volume, 5, 2 / 4".
		string speech = string.Join(", ", new[]
		{
			text,
			value?.ToString(),
			elementType == ElementType.None ? null : elementType.ToString(),
			itemIndex < 0 || itemsLength <= 0 ? null : $"{itemIndex} / {itemsLength}",
			description
		}.Where(part => !string.IsNullOrEmpty(part)));
		Debug.Log($"Narration{(sapi ? " (SAPI)" : "")}{(interrupt ? "" : " (queued)")}: {speech}");
	}

	public static void Set(string text, int itemIndex, int itemsLength, ElementType elementType, string value = null, string description = null, bool interrupt = false)
	{
		Say(text, NarrationCategory.Navigation, itemIndex, itemsLength, elementType, value, description, interrupt);
	}

	public static void Set(string text, ElementType elementType, int itemsLength)
	{
		// Passing itemIndex -1 means no position is spoken, even though a length is given.
		Set(text, -1, itemsLength, elementType);
	}

	public static void SetInstructions(string text, params NarrationActionName[] actions)
	{
		instructions = text;
	}

	/// <summary>
	/// Says the row's number, type, player and what happened to it; a connect or update also gives its length and, when
	/// asked, the beats its pattern (the row's own, or a custom one) skips.
	/// </summary>
	public static void NarrateRowInfo(Row row, NarrateInfoType infoType, bool soundOnly, bool narrateSkipBeats, string customPattern, bool skipsUnstable, RDPlayer customPlayer, int? customRowLength)
	{
		if (soundOnly)
		{
			return;
		}
		// AutoDetect uses the row's current player; any other value overrides it.
		RDPlayer player = customPlayer == RDPlayer.AutoDetect ? row.GetCurrentPlayer() : customPlayer;
		// Rows are spoken one-based, so row id 0 is spoken as Row 1.
		string text = $"Row {row.id + 1}, {row.rowType}, {player}: {infoType}";
		if (infoType == NarrateInfoType.Connect || infoType == NarrateInfoType.Update)
		{
			text += $", {customRowLength ?? row.rowLengthForNarration} beats";
		}
		if (narrateSkipBeats && infoType != NarrateInfoType.Disconnect)
		{
			// A custom pattern replaces the row's own shown beats.
			string pattern = customPattern ?? Row.StringFromShowBeats(row.show);
			// Positions holding 'x' are the skipped beats, numbered from 1: pattern "-x-x" gives
			// "skips beats 2 4".
			int[] skipped = Enumerable.Range(0, pattern.Length).Where(i => pattern[i] == 'x').Select(i => i + 1).ToArray();
			text += skipped.Length == 0 ? ", no skipped beats" : ", skips beats " + string.Join(" ", skipped);
		}
		Say(text, NarrationCategory.Notification);
	}
}
