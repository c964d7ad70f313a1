/*
 * Horizontal timeline scroll view that hands wheel input to the linked vertical scroll rect while
 * left shift is held and scrolls itself otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RDLevelEditor
{
	public class tlHorizontalScrollRect : ScrollRect
	{
		public ScrollRect verticalScrollRect;

		public override void OnScroll(PointerEventData data)
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				verticalScrollRect.OnScroll(data);
			}
			else
			{
				base.OnScroll(data);
			}
		}
	}
}
