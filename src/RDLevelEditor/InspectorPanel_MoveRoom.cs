/*
 * Declares an inspector panel with no members of its own, so everything it does comes from
 * InspectorPanel.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanel_MoveRoom : InspectorPanel
	{
	}
}
