/*
 * Declares an inspector panel type that adds no members to InspectorPanel.
 */
using UnityEngine;

namespace RDLevelEditor;

public class InspectorPanel_SetHandOwner : InspectorPanel
{
}
