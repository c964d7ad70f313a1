/*
 * Plays a named animation on the level sprite whose id matches target, logging and skipping when
 * there is none. The tooltip shows the localized expression name, or the raw name when no key
 * exists.
 */
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10, false)]
	public class LevelEvent_PlayAnimation : LevelEvent_Base
	{
		[JsonProperty("", "", null, "", false, true, null), Dropdown(null)] public string expression { get; set; } = "";
		public override void Run()
		{
			RunOnBeat(delegate
			{
				if (!level.sprites.ContainsKey(target))
				{
					Debug.Log("PlayAnimation R - didn't found matching id " + target);
					return;
				}
				level.sprites[target].PlayExpression(expression, 1f);
			});
		}

		public override string GetTooltipText()
		{
			var text = RDString.GetWithCheck("editor.expression." + expression, out bool keyExists);
			return keyExists ? text : expression;
		}
	}
}
