// Stand-in for UnityEngine.Bounds, LayerMask, GUI, GUIUtility and RectTransformUtility: plain values and maths, no immediate-mode drawing.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents => size * 0.5f;
	}

	public struct LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, null, null, "GameHUD", "Effects", "InfiniteZoom" };

		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing, unlike Unity's GUI.Label in OnGUI.
		/// </summary>
		public static void Label(Rect position, string text)
		{
		}
	}

	public static class GUIUtility
	{
		/// <summary>
		/// A plain string, not the system clipboard Unity reads and writes.
		/// </summary>
		public static string systemCopyBuffer = "";
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
