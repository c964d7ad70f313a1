/*
 * Fills the expression dropdown of a play-animation event with the clip names available for the
 * sprite it targets, then refreshes every property control. GetExpressions finds the target in the
 * editor's sprite list and reads clip keys either from the built-in character animations or from
 * loaded custom character data. UpdateUIProperties puts that list into the expression dropdown
 * before that control's UpdateUI runs.
 */
using System.Collections.Generic;

namespace RDLevelEditor
{
	public class InspectorPanel_PlayAnimation : InspectorPanel
	{
		/// <summary>
		/// Only the first sprite whose id matches the target counts. Returns null when no sprite
		/// matches. Returns an empty array, after printing a message, when a custom sprite's data
		/// has not been loaded.
		/// </summary>
		string[] GetExpressions()
		{
			var list = new List<string>();
			var levelEvent = currentLevelEvent as LevelEvent_PlayAnimation;
			foreach (LevelEvent_MakeSprite spriteData in editor.spritesData)
			{
				if (spriteData.spriteId == levelEvent.target)
				{
					if (spriteData.character != Character.Custom)
					{
						foreach (string key in scrChar.baseCharacterAnimations[spriteData.character].clips.Keys)
							list.Add(key);
					}
					else
					{
						string text = spriteData.filename;
						Dictionary<string, CustomAnimationData> customCharacterData = editor.customCharacterData;
						if (!customCharacterData.ContainsKey(text))
						{
							RDBaseDllDummy.printem("Custom character data for " + text + " hasn't been loaded.");
						}
						else
						{
							foreach (string key2 in customCharacterData[text].clips.Keys)
								list.Add(key2);
						}
					}
					return list.ToArray();
				}
			}
			return null;
		}

		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			var thisLevelEvent = (LevelEvent_PlayAnimation)levelEvent;
			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlayAnimation.expression))
					((PropertyControl_Dropdown)prop.control).SetDropdownOptions(GetExpressions());
				prop.UpdateUI(levelEvent);
			}
		}
	}
}
