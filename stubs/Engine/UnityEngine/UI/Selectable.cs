// Stand-in for UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar): clicks from the event system and value changes fire their events; a slider takes its value from a press or drag along it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color selectedColor;
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite selectedSprite;
	}

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), selectedColor = new Color(0.96f, 0.96f, 0.96f) };
		public SpriteState spriteState;

		public Graphic targetGraphic => GetComponent<Graphic>();

		protected override void OnEnable()
		{
			EventSystem.Ensure();
		}

		internal T Part<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
			go.transform.SetParent(parent, false);
			return go.GetComponent<T>();
		}

		public bool IsInteractable() => interactable && IsActive();

		public virtual void Select()
		{
			EventSystem.Ensure();
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		/// <summary>
		/// Selecting changes no colour or sprite in this stub; Unity's Selectable runs its
		/// transition here.
		/// </summary>
		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		[SerializeField] bool m_IsOn;
		ToggleGroup m_Group;

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (m_Group != null && (m_IsOn || (!m_Group.allowSwitchOff && !m_Group.toggles.Any(t => t.isOn))))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				m_Group?.toggles.Remove(this);
				m_Group = value;
				if (value == null)
					return;
				value.toggles.Add(this);
				if (m_IsOn)
					value.NotifyToggleOn(this);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
				isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		/// <summary>
		/// A toggle that is not in the group is accepted in this stub, where Unity's ToggleGroup
		/// throws an ArgumentException.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToList())
				if (t != toggle)
					t.isOn = false;
		}

		public void SetAllTogglesOff()
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in toggles.ToList())
				t.isOn = false;
			allowSwitchOff = old;
		}
	}

	public class Slider : Selectable, IPointerDownHandler, IDragHandler
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public RectTransform handleRect;
		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		void Awake()
		{
			// Unity's Slider creates no children, but this stub makes Handle Slide Area and Handle
			// objects when no handle is set, and it never moves that handle as the value changes.
			if (handleRect == null)
				handleRect = Part<RectTransform>(Part<RectTransform>(transform, "Handle Slide Area").transform, "Handle");
		}

		public float value
		{
			get => m_Value;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == v)
					return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			UpdateDrag(eventData);
		}

		// The value goes where the pointer is along the handle's slide area, left to right from the least to the most.
		void UpdateDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable())
				return;
			RectTransform area = handleRect.parent as RectTransform ?? transform as RectTransform;
			Rect r = area.rect;
			if (r.width > 0f)
				value = Mathf.Lerp(minValue, maxValue, (area.InverseTransformPoint(eventData.position).x - r.x) / r.width);
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;

		/// <summary>
		/// Setting the value fires no event and moves no handle in this stub, unlike Unity's
		/// Scrollbar.
		/// </summary>
		public float value
		{
			get => m_Value;
			set => m_Value = Mathf.Clamp01(value);
		}

		public float size
		{
			get => m_Size;
			set => m_Size = Mathf.Clamp01(value);
		}
	}
}
