using System;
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

		public (Color backgroundColor, Color textColor, Color outlineColor) GetCommentColors(bool editing)
		{
			throw new NotImplementedException("gap");
		}
	}
}
