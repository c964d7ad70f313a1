/*
 * An inspector panel subclass that adds nothing to InspectorPanel.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class InspectorPanel_NarrateRowInfo : InspectorPanel
	{
	}
}
