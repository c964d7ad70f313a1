using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, -10, false)]
	public class LevelEvent_Comment : LevelEvent_Base
	{
		[JsonProperty]
		public string text { get; set; } = "";

		[JsonProperty]
		public ColorOrPalette color { get; set; } = Color.white;

		/// <summary>
		/// A comment shows on the tab it was made on, so its tab is saved with it.
		/// </summary>
		public override string Encode()
		{
			return base.Encode() + ", " + RDEditorUtils.EncodeString("tab", tab.ToString(), true);
		}

		public override void Decode(Dictionary<string, object> dict)
		{
			base.Decode(dict);
			if (dict.TryGetValue("tab", out object value))
			{
				tab = RDEditorUtils.DecodeEnum<Tab>((string)value);
			}
		}

		/// <summary>
		/// The comment's colour behind text that reads on it; the outline is the text colour while editing.
		/// </summary>
		public (Color backgroundColor, Color textColor, Color outlineColor) GetCommentColors(bool editing)
		{
			Color background = color.ToColor();
			Color text = background.ColorIsDark() ? Color.white : Color.black;
			return (background, text, editing ? text : background);
		}
	}
}
