/*
 * Inspector panel for the blend event, adding nothing to the base panel.
 */
namespace RDLevelEditor
{
	public class InspectorPanel_Blend : InspectorPanel
	{
	}
}
