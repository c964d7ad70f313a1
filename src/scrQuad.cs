/*
 * Wraps a tk2dSprite. It sets the sprite's colour, alpha and sorting, plays DOTween fades and
 * colour tweens, and places the quad by its edges or its centre. Every tween method first kills
 * the tweens already running on the sprite, so a new flash does not fight an older one.
 */
using DG.Tweening;
using UnityEngine;

public class scrQuad : MonoBehaviour
{
	public tk2dSprite sprite;

	public float alpha
	{
		get => sprite.color.a;
		// Color is a struct, so the alpha is changed on a copy and the whole colour is written
		// back.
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
		sprite.DOKill();
		// The start alpha is set at once, after the kill, so the fade always begins from it.
		alpha = startAlpha;
		sprite.DOFade(0f, duration);
	}

	public void ReverseFlash(float duration, float endAlpha = 1f)
	{
		sprite.DOKill();
		alpha = 0f;
		sprite.DOFade(endAlpha, duration);
	}

	public Tween TweenColorFromTo(Color from, Color to, float duration, Ease ease)
	{
		sprite.DOKill();
		sprite.color = from;
		return sprite.DOColor(to, duration).SetEase(ease);
	}

	public void SetSquare(float left, float bottom, float right, float top, int depth)
	{
		// Scale is the width and height, and the position is the midpoint. For example, left 0,
		// right 4, bottom 1 and top 3 give scale (4, 2, 1) at (2, 2), keeping the current local z.
		sprite.scale = new Vector3(right - left, top - bottom, 1f);
		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, transform.localPosition.z);
	}

	public void SetSquareCenter(float x, float y, float width, float height, int depth)
	{
		// For example, the centre (2, 2) with size 4 × 2 gives the edges 0, 1, 4 and 3.
		SetSquare(x - width * 0.5f, y - height * 0.5f, x + width * 0.5f, y + height * 0.5f, depth);
	}

	public void SetSquareGlobal(float left, float bottom, float right, float top)
	{
		// The same as SetSquare, but the position is in world space and keeps the current world z.
		sprite.scale = new Vector3(right - left, top - bottom, 1f);
		transform.position = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, transform.position.z);
	}
}
