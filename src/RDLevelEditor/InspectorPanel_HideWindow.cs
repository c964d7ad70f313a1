/*
 * An empty subclass that takes all of its behavior from InspectorPanel.
 */
namespace RDLevelEditor
{
    public class InspectorPanel_HideWindow : InspectorPanel
    {
    }
}
