/*
 * Declares an inspector panel subclass with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor;

public class InspectorPanel_SetHeartExplodeInterval : InspectorPanel
{
}
