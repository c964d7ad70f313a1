/*
 * Shows the duration unit of the custom shake inspector as beats or seconds, according to the
 * event's `useBeats` flag. The label is set on each refresh and again after saving, so toggling
 * `useBeats` changes the unit without a full redraw.
 */
namespace RDLevelEditor
{
	public class InspectorPanel_ShakeScreenCustom : InspectorPanel
	{
		public override void UpdateUIProperties(LevelEvent_Base levelEvent)
		{
			LevelEvent_ShakeScreenCustom e = (LevelEvent_ShakeScreenCustom)levelEvent;
			foreach (Property prop in properties)
			{
				if (prop.name == "duration")
				{
					PropertyControl_InputField control = (PropertyControl_InputField)prop.control;
					control.unit.text = e.useBeats ? RDString.Get("editor.beats") : RDString.Get("editor.unit.s");
				}
				
				prop.UpdateUI(levelEvent);
			}
		}
		
		public override void SaveProperties(LevelEvent_Base levelEvent)
		{
			LevelEvent_ShakeScreenCustom e = (LevelEvent_ShakeScreenCustom)levelEvent;
			foreach (Property prop in properties)
			{
				prop.Save(levelEvent);
			}
			// Runs after every property is saved, so `useBeats` is already current whatever the
			// order of the properties.
			foreach (Property prop in properties)
			{
				if (prop.name == "duration")
				{
					PropertyControl_InputField control = (PropertyControl_InputField)prop.control;
					control.unit.text = e.useBeats ? RDString.Get("editor.beats") : RDString.Get("editor.unit.s");
				}
			}
		}
	}
}
