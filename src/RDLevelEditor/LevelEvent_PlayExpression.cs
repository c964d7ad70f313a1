/*
 * Event that either plays an expression on a row's character or, in replace mode, swaps the
 * animation name that character uses for one of its states. Run clamps the row into range and
 * applies any replacement. It plays the expression at once only when not replacing, or when the
 * replaced state is the one currently showing. When the level enables it, the same expression is
 * also played on rows whose shadowOrHostID points at this row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	[LevelEventInfo(LevelEventExecutionTime.OnBar, 0, RoomsUsage.NotUsed, true, true, true, false, 0, false)]
	public class LevelEvent_PlayExpression : LevelEvent_Base
	{
		[
			JsonProperty("", "", null, "", false, true, null),
			CharacterPicker(new Character[] { }, false, false, true, false, true, false, true, false, false, null)
		]
		public string expression { get; set; } = "neutral";

		[JsonProperty("", "", null, "", false, true, null), ToggleGroup(onLabel: "editor.PlayExpression.replace")] public bool replace { get; set; } = false;

		[JsonProperty("target", "", null, "", false, true, nameof(EnableTargetIf)), Dropdown("Neutral", "Happy", "Barely", "Missed", "Prehit", "Beep")]
		public OverrideExpression targetExpression { get; set; } = OverrideExpression.Neutral;

		public bool EnableTargetIf() => replace;

		public override void Run()
		{
			RunOnBeat(delegate
			{
				int rowsCount = RDLevelData.current.rows.Count;
				if (rowsCount == 0)
					return;
				// Writes the clamped index back into the event: row 7 with 3 rows becomes 2. The
				// count comes from the level data, while the character is read from the game's
				// rows.
				row = Mathf.Clamp(row, 0, rowsCount - 1);
				var character = game.rows[row].ent.character;
				bool looksValid = false;
				// Each case compares with the old name before overwriting it. looksValid is
				// therefore true only if the state being replaced is the one on screen, and the
				// new name then shows immediately.
				if (replace)
				{
					switch (targetExpression)
					{
						case OverrideExpression.Neutral:
							looksValid = CompareWithCurrentExpression(character, character.neutralAnimName);
							character.neutralAnimName = expression;
							break;
						case OverrideExpression.Happy:
							looksValid = CompareWithCurrentExpression(character, character.happyAnimName);
							character.happyAnimName = expression;
							break;
						case OverrideExpression.Barely:
							looksValid = CompareWithCurrentExpression(character, character.barelyAnimName);
							character.barelyAnimName = expression;
							break;
						case OverrideExpression.Missed:
							looksValid = CompareWithCurrentExpression(character, character.missedAnimName);
							character.missedAnimName = expression;
							break;
						case OverrideExpression.Prehit:
							looksValid = CompareWithCurrentExpression(character, character.prehitAnimName);
							character.prehitAnimName = expression;
							break;
						case OverrideExpression.Beep:
							looksValid = CompareWithCurrentExpression(character, character.beepAnimName);
							character.beepAnimName = expression;
							break;
					}
				}
				if (!replace || looksValid)
				{
					// The substitution is written into the event's own expression, so it persists
					// for later runs and the tooltip.
					if (character.character == Character.Boy && expression == "whaat")
						expression = "surprised";
					character.PlayExpression(expression, true);

					if (game.currentLevel.shadowRowsCopyExpressions)
					{
						// Only logs an error; the copying below still runs.
						if (game.shadowRowStyle == ShadowRowStyle.NoShadowRows)
							Debug.LogError("Can't use this shadow row style here!");
						for (int i = 0; i < game.rows.Length; i++)
						{
							if (i == row)
								continue;
							Row thisRow = game.rows[i];
							// The host row itself is skipped above, so only other rows whose host
							// is this row receive the expression.
							if (thisRow.shadowOrHostID == row)
								thisRow.ent.character.PlayExpression(expression, true);
						}
					}
				}
			});
		}

		/// <summary>
		/// Built-in characters use IsCurrentExpression. Custom characters compare the current
		/// clip's name, and give false when they have no animation or clip.
		/// </summary>
		bool CompareWithCurrentExpression(scrChar character, string expression)
		{
			if (character.character != Character.Custom)
				return character.IsCurrentExpression(expression, false);

			// for characters using animators (custom characters)
			if (character.customAnimation == null || character.customAnimation.currentClip == null)
				return false;
			return character.customAnimation.currentClip.name == expression;
		}

		public override string GetTooltipText()
		{
			// Returns empty text when there are no rows or the row is out of range.
			if (editor.rowsData == null || editor.rowsData.Count == 0 || row >= editor.rowsData.Count)
				return string.Empty;
			string rowString = editor.rowsData[row].GetRowString(false);
			var list = new List<string> { rowString };
			string text = RDString.GetWithCheck("editor.expression." + expression, out bool flag);
			string a = flag ? text : expression;
			if (replace)
			{
				string targetExpression = RDString.GetEnumValue(this.targetExpression);
				// In replace mode a line reads like "Happy -> smile", using the localized
				// expression name when a key exists.
				string str = targetExpression + " -> " + a;
				list.Add(str);
			}
			else
			{
				list.Add(a);
			}
			return string.Join('\n', list);
		}
	}
}
