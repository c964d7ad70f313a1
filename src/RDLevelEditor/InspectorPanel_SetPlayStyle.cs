/*
 * Writes the play-style event's NextBar value into its input field as text, then lets the shared
 * base panel refresh every property.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_SetPlayStyle : InspectorPanel
    {
        public override void UpdateUIProperties(LevelEvent_Base levelEvent)
        {
            foreach (Property property in properties)
            {
                if (property.name == "NextBar")
                {
                    PropertyControl_InputField control = (PropertyControl_InputField)property.control;
                    // Goes through the event's NextBar getter, so the field shows the value after
                    // the setter's clamp (at least 1 when the event is not relative).
                    int nextBar = ((LevelEvent_SetPlayStyle)levelEvent).NextBar;
                    control.inputField.text = nextBar.ToString();
                }
            }
            base.UpdateUIProperties(levelEvent);
        }
    }
}
