/*
 * Inspector panel for the speed event that adds nothing to the base panel.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_SetSpeed : InspectorPanel
    {
    }
}
