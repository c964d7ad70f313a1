using System;
using UnityEngine;

public class Window
{
	public int index;

	public RenderTexture renderTexture;

	public Material material;

	public Color borderColor;

	public bool isFrameless;

	public bool shouldRenderUI;

	public Vector2Int GetViewSize()
	{
		throw new NotImplementedException("gap");
	}

	public Vector2Int GetCenter()
	{
		throw new NotImplementedException("gap");
	}

	public void ClearRenderTexture()
	{
		throw new NotImplementedException("gap");
	}

	public void SetTitle(string title, bool append)
	{
		throw new NotImplementedException("gap");
	}

	public void ResetTitle()
	{
		throw new NotImplementedException("gap");
	}

	public void SetTransparent(bool transparent)
	{
		throw new NotImplementedException("gap");
	}

	public void SetFrameless(bool frameless)
	{
		throw new NotImplementedException("gap");
	}
}
