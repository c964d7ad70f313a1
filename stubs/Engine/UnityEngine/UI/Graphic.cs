// Stand-in for UnityEngine.UI graphics (Graphic, Image, RawImage, Text): they keep what they show and answer the event system's hit test.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		internal static readonly List<Graphic> active = new List<Graphic>();

		public Color color = Color.white;
		public bool raycastTarget = true;
		[SerializeField] Material m_Material;

		public Material material
		{
			// Each graphic with no material of its own gets a new material here, whereas Unity
			// hands all of them one shared default UI material.
			get => m_Material != null ? m_Material : m_Material = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
			set => m_Material = value;
		}

		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();

		/// <summary>
		/// Does nothing, because nothing is drawn; Unity marks the mesh to be rebuilt.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
		}

		protected override void OnEnable()
		{
			active.Add(this);
			EventSystem.Ensure();
		}

		protected override void OnDisable()
		{
			active.Remove(this);
		}

		internal bool Hit(Vector2 point)
		{
			if (!raycastTarget || !isActiveAndEnabled || rectTransform == null)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts)
					return false;
			}
			Rect r = rectTransform.rect;
			Vector3 a = transform.TransformPoint(r.min);
			Vector3 b = transform.TransformPoint(r.max);
			return point.x >= Mathf.Min(a.x, b.x) && point.x <= Mathf.Max(a.x, b.x) && point.y >= Mathf.Min(a.y, b.y) && point.y <= Mathf.Max(a.y, b.y);
		}

		static List<int> Order(Transform t)
		{
			List<int> order = new List<int>();
			for (; t != null; t = t.parent)
				order.Insert(0, t.GetSiblingIndex());
			return order;
		}

		internal static int CompareDepth(Graphic x, Graphic y)
		{
			List<int> a = Order(x.transform), b = Order(y.transform);
			for (int i = 0; i < a.Count && i < b.Count; i++)
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			return a.Count.CompareTo(b.Count);
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public bool preserveAspect;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class TextGenerator
	{
		public int lineCount;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public bool alignByGeometry;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;

		/// <summary>
		/// An estimate, not a layout: each line is taken to be half a font size wide per character
		/// and wrapped to the rect width. For example, 40 characters at size 14 in a 100-wide rect
		/// gives ceil(280 / 100) = 3 lines. Unity measures the real glyphs instead.
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (string line in (text ?? "").Split('\n'))
					lines += width > 0f ? Mathf.Max(1, Mathf.CeilToInt(line.Length * fontSize * 0.5f / width)) : 1;
				return new TextGenerator { lineCount = lines };
			}
		}
	}
}
