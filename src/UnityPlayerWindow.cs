using System;
using UnityEngine;

public class UnityPlayerWindow
{
	public Vector2Int GetPosition()
	{
		throw new NotImplementedException("gap");
	}

	public void SetPosition(Vector2Int position)
	{
		throw new NotImplementedException("gap");
	}

	public void ResetPosition(Vector2Int? size = null)
	{
		throw new NotImplementedException("gap");
	}

	public void SetViewSize(Vector2Int size)
	{
		throw new NotImplementedException("gap");
	}

	public void SetTitle(string title)
	{
		throw new NotImplementedException("gap");
	}

	public void Show()
	{
		throw new NotImplementedException("gap");
	}
}
