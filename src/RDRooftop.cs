/*
 * Switches the rooftop's seasonal objects and tweens its sky, skyscraper and roof layers
 * vertically with DOTween. ModeFromTheme maps RooftopSummer to 1, RooftopAutumn to 2 and any other
 * theme to 0, which is the code SetMode takes. Mode 0 hides both seasonal objects.
 */
using DG.Tweening;
using UnityEngine;

public class RDRooftop : RDEnvironment
{
	public GameObject summer;

	public GameObject autumn;

	public Transform sky;

	public Transform skyscraper;

	public Transform roof;

	public static int ModeFromTheme(RDTheme theme)
	{
		switch (theme)
		{
			case RDTheme.RooftopSummer:
				return 1;
			case RDTheme.RooftopAutumn:
				return 2;
			default:
				return 0;
		}
	}

	public void SetMode(int mode)
	{
		summer.SetActive(mode == 1);
		autumn.SetActive(mode == 2);
	}

	public void TweenSky(float y, float duration, Ease ease)
	{
		sky.DOLocalMoveY(y, duration).SetEase(ease);
	}

	public void TweenSkyscraper(float y, float duration, Ease ease)
	{
		skyscraper.DOLocalMoveY(y, duration).SetEase(ease);
	}

	public void TweenRoof(float y, float duration, Ease ease)
	{
		roof.DOLocalMoveY(y, duration).SetEase(ease);
	}
}
