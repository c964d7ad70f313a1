// Stand-in for UnityEngine.EventSystems: the event system turns the input device's presses, drags and releases into pointer, drag and selection events on UI objects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is ignored, unlike Unity, where BaseEventData keeps it and
		/// reaches the current selection through it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		public Vector2 position;
		public Vector2 pressPosition;
		public InputButton button;
		public int pointerId;
		public bool dragging;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual bool IsActive() => isActiveAndEnabled;
	}

	/// <summary>
	/// Unlike Unity's EventTrigger, which implements every pointer, drag and selection handler
	/// interface and calls the entries set up on it, this one only declares down, up and click, and
	/// all its methods do nothing.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;
		static EventSystem made;

		public GameObject currentSelectedGameObject { get; private set; }

		GameObject hovered;
		const float DragThreshold = 10f;
		PointerEventData press;
		GameObject pressed, dragged;

		internal static void Ensure()
		{
			if (current != null || made != null)
				return;
			GameObject go = new GameObject("EventSystem");
			DontDestroyOnLoad(go);
			made = go.AddComponent<EventSystem>();
		}

		protected override void OnEnable()
		{
			if (current == null)
				current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
		}

		// A press goes down on what is under the pointer (or the clicked object) and selects it; while the button is held, a
		// move past the drag threshold begins a drag of the pressed object's drag handler, dragged each frame the pointer
		// moves; the release sends up, the click when it ends over what it pressed, and the end of the drag.
		void Update()
		{
			if (current != this)
				return;
			if (press != null)
			{
				if (Input.GetMouseButton(press.button == PointerEventData.InputButton.Right ? 1 : 0))
					Held();
				else
					Release();
			}
			// Only left and right presses start a pointer press; Unity's standalone input module
			// also handles the middle button.
			if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && Input.clickedObject == null)
				return;
			PointerEventData data = new PointerEventData(this) { position = Input.mousePosition, button = Input.GetMouseButtonDown(1) ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
			data.pressPosition = data.position;
			GameObject target = Input.clickedObject != null ? Input.clickedObject : Raycast(data);
			if (target == null)
			{
				SetSelectedGameObject(null);
				return;
			}
			// Hover changes only here, on a press; Unity also sends enter and exit as the pointer
			// merely moves over objects.
			Hover(target, data);
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			Selectable selectable = Handler<ISelectHandler>(target)?.GetComponent<Selectable>();
			SetSelectedGameObject(selectable != null && selectable.IsInteractable() ? selectable.gameObject : null);
			press = data;
			pressed = target;
			dragged = Handler<IDragHandler>(target);
		}

		void Held()
		{
			Vector2 position = Input.mousePosition;
			if (dragged == null || position == press.position)
				return;
			press.position = position;
			if (!press.dragging && (position - press.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
			{
				press.dragging = true;
				Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(press));
			}
			if (press.dragging)
				Send<IDragHandler>(dragged, h => h.OnDrag(press));
		}

		void Release()
		{
			PointerEventData data = press;
			press = null;
			data.position = Input.mousePosition;
			Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
			GameObject over = data.dragging ? Raycast(data) : pressed;
			if (over != null && Handler<IPointerClickHandler>(over) == Handler<IPointerClickHandler>(pressed) && (!data.dragging || dragged == Handler<IPointerClickHandler>(pressed)))
				Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
			if (data.dragging)
				Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
		}

		GameObject Raycast(PointerEventData data)
		{
			List<RaycastResult> hits = new List<RaycastResult>();
			RaycastAll(data, hits);
			return hits.Count > 0 ? hits[0].gameObject : null;
		}

		// The pointer moves onto what it clicks: the objects it leaves get an exit and those above the new one an enter.
		void Hover(GameObject target, PointerEventData data)
		{
			List<GameObject> before = Ancestors(hovered), after = Ancestors(target);
			foreach (GameObject go in before.Except(after))
				foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(go).ToList())
					h.OnPointerExit(data);
			foreach (GameObject go in after.Except(before))
				foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(go).ToList())
					h.OnPointerEnter(data);
			hovered = target;
		}

		static List<GameObject> Ancestors(GameObject go)
		{
			var list = new List<GameObject>();
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				list.Add(t.gameObject);
			return list;
		}

		static IEnumerable<T> Handlers<T>(GameObject go)
		{
			return go.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();
		}

		static GameObject Handler<T>(GameObject go)
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Any())
					return t.gameObject;
			return null;
		}

		static void Send<T>(GameObject go, System.Action<T> call)
		{
			GameObject handler = Handler<T>(go);
			if (handler != null)
				foreach (T h in Handlers<T>(handler).ToList())
					call(h);
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject)
				return;
			BaseEventData data = new BaseEventData(this);
			GameObject old = currentSelectedGameObject;
			currentSelectedGameObject = selected;
			if (old != null)
				foreach (IDeselectHandler h in Handlers<IDeselectHandler>(old).ToList())
					h.OnDeselect(data);
			if (selected != null)
				foreach (ISelectHandler h in Handlers<ISelectHandler>(selected).ToList())
					h.OnSelect(data);
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			Graphic.active.RemoveAll(g => g == null);
			raycastResults.AddRange(Graphic.active
				.Where(g => g.Hit(eventData.position))
				.OrderByDescending(g => g, Comparer<Graphic>.Create(Graphic.CompareDepth))
				.Select(g => new RaycastResult { gameObject = g.gameObject }));
		}
	}
}
