// Stand-in for the operating system's windows: a plain record of each window's position, size, title, visibility,
// stacking order and frame, as the game sets them. Nothing is drawn; the player's --print shows the record as text.
using System.Globalization;
using UnityEngine;

namespace Windows
{
	public class OSWindow : MonoBehaviour
	{
		public Vector2Int position;
		public Vector2Int size;
		public string title = "";
		public bool visible = true;
		public int order;
		public bool frameless;
		public bool transparent;
		// What the window shows, as the game describes it.
		public string content = "";

		public static OSWindow Open(string name)
		{
			return new GameObject(name).AddComponent<OSWindow>();
		}

		public string text => string.Format(CultureInfo.InvariantCulture, "title='{0}' pos=({1}, {2}) size={3}x{4} visible={5} order={6} frameless={7} transparent={8} {9}",
			title, position.x, position.y, size.x, size.y, visible, order, frameless, transparent, content);
	}
}
