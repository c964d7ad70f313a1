// Stand-in for UnityEngine.UI.InputField and Dropdown: the selected input field takes the input device's typed text; a dropdown opens a list of clickable items.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline
		}

		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
		public Text textComponent;
		public Graphic placeholder;
		public LineType lineType;
		[SerializeField] string m_Text = "";
		int anchor;
		int focus;

		public bool isFocused { get; private set; }

		void Awake()
		{
			if (textComponent == null)
				textComponent = Part<Text>(transform, "Text");
			if (placeholder == null)
				placeholder = Part<Text>(transform, "Placeholder");
		}

		public string text
		{
			get => m_Text;
			set
			{
				value ??= "";
				if (m_Text == value)
					return;
				m_Text = value;
				anchor = Math.Min(anchor, value.Length);
				focus = Math.Min(focus, value.Length);
				if (textComponent != null)
					textComponent.text = value;
				onValueChanged.Invoke(value);
			}
		}

		public int caretPosition
		{
			get => focus;
			set => anchor = focus = Mathf.Clamp(value, 0, m_Text.Length);
		}

		public int selectionAnchorPosition => anchor;

		public void MoveTextEnd(bool shift)
		{
			focus = m_Text.Length;
			if (!shift)
				anchor = focus;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!isFocused)
				OnSelect(eventData);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			if (!IsInteractable())
				return;
			isFocused = true;
			anchor = 0;
			focus = m_Text.Length;
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			if (!isFocused)
				return;
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}

		/// <summary>
		/// Only typed characters, backspace and Enter are handled, so arrow keys, Delete and Escape
		/// do nothing, unlike Unity's InputField, which moves the caret with them and undoes the
		/// edit on Escape.
		/// </summary>
		void LateUpdate()
		{
			if (!isFocused || Input.inputString.Length == 0)
				return;
			foreach (char c in Input.inputString)
			{
				int start = Math.Min(anchor, focus), end = Math.Max(anchor, focus);
				if (c == '\b')
				{
					if (start == end && start > 0)
						start--;
					Replace(start, end, "");
				}
				else if ((c == '\n' || c == '\r') && lineType != LineType.MultiLineNewline)
				{
					OnDeselect(null);
					return;
				}
				else
					Replace(start, end, c == '\r' ? "\n" : c.ToString());
			}
		}

		void Replace(int start, int end, string s)
		{
			text = m_Text.Substring(0, start) + s + m_Text.Substring(end);
			caretPosition = start + s.Length;
		}
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
		}

		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		[SerializeField] int m_Value;
		GameObject list;

		void Awake()
		{
			if (captionText == null)
				captionText = Part<Text>(transform, "Label");
		}

		public int value
		{
			get => m_Value;
			set
			{
				if (value == m_Value || options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
				this.options.Add(new OptionData { text = option });
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable())
				Show();
		}

		public void Show()
		{
			if (list != null)
				return;
			// Builds plain Text and Button items instead of copying a template, and adds no
			// blocker, so a click outside the list leaves it open, unlike Unity's Dropdown, which
			// closes it.
			list = new GameObject("Dropdown List", typeof(RectTransform));
			list.transform.SetParent(transform, false);
			for (int i = 0; i < options.Count; i++)
			{
				int index = i;
				GameObject item = new GameObject("Item " + i + ": " + options[i].text, typeof(RectTransform), typeof(Text), typeof(Button));
				item.transform.SetParent(list.transform, false);
				item.GetComponent<Text>().text = options[i].text;
				item.GetComponent<Button>().onClick.AddListener(() =>
				{
					value = index;
					Hide();
				});
			}
		}

		public void Hide()
		{
			if (list != null)
				Destroy(list);
			list = null;
		}
	}
}
