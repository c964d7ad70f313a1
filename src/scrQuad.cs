using System;
using DG.Tweening;
using UnityEngine;

public class scrQuad : MonoBehaviour
{
	public tk2dSprite sprite;

	public float alpha
	{
		get => sprite.color.a;
		set => sprite.color = sprite.color.WithAlpha(value);
	}

	public void SetColor(Color color)
	{
		sprite.color = color;
	}

	public void SetSortingLayerName(string layerName)
	{
		GetComponent<Renderer>().sortingLayerName = layerName;
	}

	public void SetSortingOrder(int order)
	{
		GetComponent<Renderer>().sortingOrder = order;
	}

	public void Flash(float duration, float startAlpha = 1f)
	{
		throw new NotImplementedException("gap");
	}

	public void ReverseFlash(float duration, float endAlpha = 1f)
	{
		throw new NotImplementedException("gap");
	}

	public Tween TweenColorFromTo(Color from, Color to, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSquare(float left, float bottom, float right, float top, int depth)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSquareCenter(float x, float y, float width, float height, int depth)
	{
		throw new NotImplementedException("gap");
	}

	public void SetSquareGlobal(float left, float bottom, float right, float top)
	{
		throw new NotImplementedException("gap");
	}
}
