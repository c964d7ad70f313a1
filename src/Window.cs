/*
 * Wraps one operating-system window opened for a given index, together with its render texture,
 * material and border settings. Title, transparency and framelessness are passed straight to the
 * OSWindow, and size and centre are read back from it.
 */
using UnityEngine;
using Windows;

public class Window
{
	public int index;

	public RenderTexture renderTexture;

	public Material material;

	public Color borderColor;

	public bool isFrameless;

	public bool shouldRenderUI;

	public OSWindow osWindow;

	public Window(int index)
	{
		this.index = index;
		material = new Material((Shader)null);
		osWindow = OSWindow.Open("window " + index);
		osWindow.title = Application.productName;
	}

	public Vector2Int GetViewSize()
	{
		return osWindow.size;
	}

	public Vector2Int GetCenter()
	{
		// Uses integer halves, so a window at (100, 50) sized 301x200 has its centre at (250,
		// 150).
		return osWindow.position + new Vector2Int(osWindow.size.x / 2, osWindow.size.y / 2);
	}

	public void ClearRenderTexture()
	{
	}

	public void SetTitle(string title, bool append)
	{
		// With append the text goes after the existing title, so repeated appends keep lengthening
		// it until ResetTitle.
		osWindow.title = append ? osWindow.title + title : title;
	}

	public void ResetTitle()
	{
		osWindow.title = Application.productName;
	}

	public void SetTransparent(bool transparent)
	{
		osWindow.transparent = transparent;
	}

	public void SetFrameless(bool frameless)
	{
		// Keeps isFrameless matched to the OS window's frameless flag in a single assignment.
		isFrameless = osWindow.frameless = frameless;
	}
}
