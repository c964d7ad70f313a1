/*
 * An event trigger that holds one color, exitColor.
 */
using UnityEngine;

namespace RDLevelEditor
{
	public class RDColorHoverEventTrigger : RDEventTrigger
	{
		public Color exitColor;
	}
}
