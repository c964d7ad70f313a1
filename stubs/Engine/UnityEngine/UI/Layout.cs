// Stand-in for UnityEngine.UI layout and effects (CanvasScaler, ScrollRect, VerticalLayoutGroup, BaseMeshEffect, Shadow, VertexHelper, ObjectPool): they keep their settings; nothing is laid out or drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float dynamicPixelsPerUnit = 1f;
	}

	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		/// <summary>
		/// Scrolling moves nothing in this stub, unlike Unity's ScrollRect, which shifts its
		/// content.
		/// </summary>
		public virtual void OnScroll(PointerEventData data)
		{
		}
	}

	public class VerticalLayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public float spacing;
	}

	public class VertexHelper
	{
		readonly List<UIVertex> stream = new List<UIVertex>();

		public void Clear() => stream.Clear();
		public void GetUIVertexStream(List<UIVertex> output)
		{
			output.Clear();
			output.AddRange(stream);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic => GetComponent<Graphic>();

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);

		/// <summary>
		/// This adds no shadow vertices, unlike Unity's Shadow, which adds an offset, tinted copy
		/// of the mesh.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh)
		{
		}
	}

	public class ObjectPool<T> where T : new()
	{
		readonly Stack<T> stack = new Stack<T>();
		readonly UnityAction<T> actionOnGet;
		readonly UnityAction<T> actionOnRelease;

		public ObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
		{
			this.actionOnGet = actionOnGet;
			this.actionOnRelease = actionOnRelease;
		}

		public T Get()
		{
			T element = stack.Count > 0 ? stack.Pop() : new T();
			actionOnGet?.Invoke(element);
			return element;
		}

		public void Release(T element)
		{
			actionOnRelease?.Invoke(element);
			stack.Push(element);
		}
	}
}
