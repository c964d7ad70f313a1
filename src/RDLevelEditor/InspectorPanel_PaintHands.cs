/*
 * Play-hands inspector panel that adds no members and keeps all of InspectorPanel's inherited
 * behavior.
 */
namespace RDLevelEditor {
	public class InspectorPanel_PaintHands : InspectorPanel {
	}
}
