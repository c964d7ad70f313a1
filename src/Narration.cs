using System;
using RDLevelEditor;

public static class Narration
{
	public static bool IsAvailable => throw new NotImplementedException("gap");
	public static bool IsEnabled => throw new NotImplementedException("gap");

	public static void LoadNarration(bool playFeedback = true)
	{
		throw new NotImplementedException("gap");
	}

	public static void ForceNarrationOn(bool save)
	{
		throw new NotImplementedException("gap");
	}

	public static void ToggleSAPI(bool on)
	{
		throw new NotImplementedException("gap");
	}

	public static void PlayNarrationFeedback(bool on)
	{
		throw new NotImplementedException("gap");
	}

	public static bool CheckCategoryEnabled(NarrationCategory category)
	{
		throw new NotImplementedException("gap");
	}

	public static void Say(string text, NarrationCategory category, bool interrupt = true, params NarrationActionName[] actions)
	{
		throw new NotImplementedException("gap");
	}

	public static void Say(string text, NarrationCategory category, int itemIndex, int itemsLength, ElementType elementType, object value, string description, bool interrupt, params NarrationActionName[] actions)
	{
		throw new NotImplementedException("gap");
	}

	public static void Set(string text, int itemIndex, int itemsLength, ElementType elementType, string value = null, string description = null, bool interrupt = false)
	{
		throw new NotImplementedException("gap");
	}

	public static void Set(string text, ElementType elementType, int itemsLength)
	{
		throw new NotImplementedException("gap");
	}

	public static void SetInstructions(string text, params NarrationActionName[] actions)
	{
		throw new NotImplementedException("gap");
	}

	public static void NarrateRowInfo(Row row, NarrateInfoType infoType, bool soundOnly, bool narrateSkipBeats, string customPattern, bool skipsUnstable, RDPlayer customPlayer, int? customRowLength)
	{
		throw new NotImplementedException("gap");
	}
}
