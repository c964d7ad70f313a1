/*
 * Keeps a play-expression event's character picker in step with the row the event targets.
 * UpdateUIProperties and SaveProperties follow the same order. First, when any rows exist, they
 * give the picker that row's MakeRow data, then refresh or save every property. A second pass sets
 * the picker's "none" option from the replace flag. When no expression is set and replace is off,
 * it writes "neutral" into the event and saves it again.
 */
using RDTools;

namespace RDLevelEditor
{
	public class InspectorPanel_PlayExpression : InspectorPanel
	{
		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			var thisLevelEvent = (LevelEvent_PlayExpression)levelEvent;
			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlayExpression.expression))
				{
					// With no rows the picker keeps whatever row data it already had.
					if (scnEditor.instance.rowsData.Count > 0)
					{
						LevelEvent_MakeRow row = scnEditor.instance.rowsData[thisLevelEvent.row];
						((PropertyControl_CharacterPicker)prop.control).SetRowData(row);
					}
				}
				prop.UpdateUI(levelEvent);
			}

			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlayExpression.expression))
				{
					var propControl = (PropertyControl_CharacterPicker)prop.control;
					var replace = thisLevelEvent.replace;
					propControl.SetNoneOption(replace);
					// Only the UI refresh path turns on the picker's "new" option; the save path
					// leaves it unchanged.
					propControl.SetNewOption(true);
					// An empty expression is allowed only in replace mode. Otherwise it becomes
					// "neutral" in both the event and the picker, and is saved so the two agree.
					if (string.IsNullOrEmpty(thisLevelEvent.expression) && !replace)
					{
						thisLevelEvent.expression = "neutral";
						propControl.characterPicker.SetExpression(thisLevelEvent.expression);
						prop.Save(levelEvent);
					}
				}
			}
		}

		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			var thisLevelEvent = (LevelEvent_PlayExpression)levelEvent;
			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlayExpression.expression))
				{
					if (scnEditor.instance.rowsData.Count > 0)
					{
						LevelEvent_MakeRow row = scnEditor.instance.rowsData[thisLevelEvent.row];
						((PropertyControl_CharacterPicker)prop.control).SetRowData(row);
					}
				}
				prop.Save(levelEvent);
			}

			foreach (var prop in properties)
			{
				if (prop.name == nameof(LevelEvent_PlayExpression.expression))
				{
					var propControl = (PropertyControl_CharacterPicker)prop.control;
					var replace = thisLevelEvent.replace;
					propControl.SetNoneOption(replace);
					if (string.IsNullOrEmpty(thisLevelEvent.expression) && !replace)
					{
						thisLevelEvent.expression = "neutral";
						propControl.characterPicker.SetExpression(thisLevelEvent.expression);
						prop.Save(levelEvent);
					}
				}
			}
		}
	}
}
