/*
 * Inspector panel for the preset screen shake, with base behaviour only.
 */
namespace RDLevelEditor
{
	public class InspectorPanel_ShakeScreen : InspectorPanel
	{
	}
}
