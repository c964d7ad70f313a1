// Stand-in for UnityEngine.Canvas, CanvasGroup, RectOffset and UIVertex: canvases keep their settings; nothing is drawn.
using System;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public Camera worldCamera;

		public static void ForceUpdateCanvases()
		{
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}

	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
