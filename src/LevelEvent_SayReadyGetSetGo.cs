/*
 * Inspector panel for SayReadyGetSetGo events. Both on UI refresh and on save, it makes the "tick"
 * input interactable only when the event's phrase has a tick. Only then does it update or save
 * each property. Both methods cast the event directly, so passing any other event type throws.
 */
using System; using System.Linq; using System.Collections.Generic; using Newtonsoft.Json; using Velvarex; namespace RDLevelEditor { public class InspectorPanel_SayReadyGetSetGo : InspectorPanel
{
	public override void UpdateUIProperties(LevelEvent_Base levelEvent)
	{
		LevelEvent_SayReadyGetSetGo thisEvent = (LevelEvent_SayReadyGetSetGo)levelEvent;
		foreach (Property property in this.properties)
		{
			if (property.name == "tick")
			{
				((PropertyControl_InputField)property.control).inputField.interactable = thisEvent.EnableIfPhraseHasTick();
			}
			property.UpdateUI(levelEvent);
		}
	}

	public override void SaveProperties(LevelEvent_Base levelEvent)
	{
		LevelEvent_SayReadyGetSetGo thisEvent = (LevelEvent_SayReadyGetSetGo)levelEvent;
		foreach (Property property in this.properties)
		{
			if (property.name == "tick")
			{
				((PropertyControl_InputField)property.control).inputField.interactable = thisEvent.EnableIfPhraseHasTick();
			}
			property.Save(levelEvent);
		}
	}
}
}
