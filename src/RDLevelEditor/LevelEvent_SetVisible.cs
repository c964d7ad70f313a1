/*
 * Level event that shows or hides the sprite whose id is `target`, by setting its game object
 * active on the beat. Unknown ids are logged and skipped, and the tooltip reads show or hide.
 */
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, true, -10)]
	public class LevelEvent_SetVisible : LevelEvent_Base
	{
		[JsonProperty(""), ToggleGroup(false, null, "editor.SetVisible.visible")]
		public bool visible { get; set; } = true;

		public override void Run()
		{
			RunOnBeat(delegate
			{
				if (!level.sprites.ContainsKey(target))
				{
					Debug.Log("SetVisible - didn't found matching id " + target);
					return;
				}
				level.sprites[target].gameObject.SetActive(visible);
			});
		}

		public override string GetTooltipText()
		{
			if (!visible)
			{
				return RDString.Get("editor.SetVisible.hide");
			}
			return RDString.Get("editor.SetVisible.show");
		}
	}
}
