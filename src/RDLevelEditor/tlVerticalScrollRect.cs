/*
 * Vertical timeline scroll view with the opposite split: it scrolls itself only while left shift
 * is held, and otherwise forwards the wheel to the horizontal rect and to the timeline trigger,
 * which stops following the playhead. BaseScroll exposes plain ScrollRect scrolling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RDLevelEditor
{
	public class tlVerticalScrollRect : ScrollRect
	{
		public ScrollRect horizontalScrollRect;
		public TimelineEventTrigger timelineEventTrigger;
		
		public override void OnScroll(PointerEventData data)
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				base.OnScroll(data);
			}
			else
			{
				// When the two rects are linked to each other, shift always leads to base
				// scrolling on this side, so forwarding never bounces back and forth.
				horizontalScrollRect.OnScroll(data);
				timelineEventTrigger.OnScroll(data);
			}
		}

		public void BaseScroll(PointerEventData data)
		{
			base.OnScroll(data);
		}
	}
}
