/*
 * Models the player window as plain fields for position, visibility and title. It can centre that
 * position on the window-dance resolution and resize the screen.
 */
using UnityEngine;

public class UnityPlayerWindow
{
	public Vector2Int position;

	public bool shown;

	public string title;

	public Vector2Int GetPosition()
	{
		return position;
	}

	public void SetPosition(Vector2Int position)
	{
		this.position = position;
	}

	public void ResetPosition(Vector2Int? size = null)
	{
		// With no size given, the current screen size is used; a 1920x1080 monitor and an 800x600
		// window give position (560, 240).
		Vector2Int windowSize = size ?? new Vector2Int(Screen.width, Screen.height);
		Vector2Int monitor = PlatformHelper.instance.WindowDanceResolution;
		position = new Vector2Int((monitor.x - windowSize.x) / 2, (monitor.y - windowSize.y) / 2);
	}

	public void SetViewSize(Vector2Int size)
	{
		// Only the resolution changes; the current full-screen mode is passed back as it is.
		Screen.SetResolution(size.x, size.y, Screen.fullScreenMode);
	}

	public void SetTitle(string title)
	{
		this.title = title;
	}

	public void Show()
	{
		shown = true;
	}
}
