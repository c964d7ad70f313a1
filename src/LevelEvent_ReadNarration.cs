/*
 * Speaks the event's text through Narration at the event's beat. Nothing happens while scrubbing
 * or when the category is disabled. The text is localized, stripped of color tags and has its
 * curly-bracket expressions evaluated when Run is called, before the speech is scheduled.
 */
using System; using System.Linq; using System.Collections.Generic; using Newtonsoft.Json; namespace RDLevelEditor { [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
/// <summary>
/// Reads a piece of narrated text out loud.
/// </summary>
public class LevelEvent_ReadNarration : LevelEvent_Base
{
	[JsonProperty("")]
	[InputField(null, UnityEngine.UI.InputField.LineType.MultiLineNewline, 900, 84, false, true)]
	public string text { get; set; }

	[JsonProperty("")]
	[Dropdown(new string[]
	{
		"Notification",
		"Description",
		"Subtitles",
		"Instruction",
	})]
	public NarrationCategory category { get; set; } = NarrationCategory.Description;

	public override void Init()
	{
		base.Init();
		// A new event starts with localized example text instead of the default null.
		text = RDString.Get("editor.ReadNarration.exampleText");
	}

	public override void Run()
	{
		if (conductor.isScrubbing || !Narration.CheckCategoryEnabled(category)) return;

		string textToSay = text;

		// Parts written as [[key]] are replaced with their localized text
		var split = text.Split('|', StringSplitOptions.None);
		// Segments wrapped in [[ ]] after trimming are replaced by the text for their key, while
		// other segments keep their spacing. For example, "Hi|[[a.b]]" becomes "Hi" followed by a
		// space and the text for a.b, because every pipe turns into a space.
		for (int i = 0; i <= split.Length - 1; i++)
		{
			string trimmed = split[i].Trim();
			if (trimmed.StartsWith("[[") && trimmed.EndsWith("]]"))
			{
				split[i] = RDString.Get(trimmed[2..(trimmed.Length - 2)]);
			}
		}
		textToSay = RDUtils.RemoveRichTextColorTags(string.Join(' ', split));
		// Curly brackets are evaluated now, when Run is called, not when the line is spoken.
		textToSay = game.currentLevel.EvaluateCurlyBracketsInString(textToSay);

		RunOnBeat(() => {
			Narration.Say(textToSay, category);
		});
	}

	public override string GetTooltipText() {
		return text;
	}
}
}
