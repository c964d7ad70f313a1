/*
 * Passes Unity pointer events from editor controls to callbacks that other code assigns; callbacks
 * left unset are skipped by the null-conditional Invoke. Subclasses can override any virtual
 * handler. isDragging is true from OnBeginDrag until OnEndDrag, and OnDrag does nothing at this
 * level. cellWidth, rowsTab and spritesTab read the timeline and the Rows and Sprites tab sections
 * through the editor.
 */
using System;
using UnityEngine.EventSystems;

namespace RDLevelEditor
{
	public class RDEventTrigger : RDEditorBase, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Action<PointerEventData> onClick;
		public Action<PointerEventData> onPointerDown;
		public Action<PointerEventData> onPointerEnter;
		public Action<PointerEventData> onPointerExit;
		public bool isDragging;

		public int cellWidth => timeline.cellWidth;
		public TabSection rowsTab => editor.tabSections[(int)Tab.Rows];
		public TabSection spritesTab => editor.tabSections[(int)Tab.Sprites];

		public virtual void OnPointerClick(PointerEventData data)
		{
			onClick?.Invoke(data);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			onPointerDown?.Invoke(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData data)
		{
			onPointerEnter?.Invoke(data);
		}

		public virtual void OnPointerExit(PointerEventData data)
		{
			onPointerExit?.Invoke(data);
		}

		public virtual void OnBeginDrag(PointerEventData data)
		{
			isDragging = true;
		}

		public virtual void OnDrag(PointerEventData data)
		{
		}

		public virtual void OnEndDrag(PointerEventData data)
		{
			isDragging = false;
		}
	}
}
