/*
 * Inspector panel for foreground events, adding nothing to its base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class InspectorPanel_SetForeground : InspectorPanel
	{
	}
}
