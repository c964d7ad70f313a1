using System;
using DG.Tweening;

public class RDRooftop : RDEnvironment
{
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
		throw new NotImplementedException("gap");
	}

	public void TweenSky(float y, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void TweenSkyscraper(float y, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}

	public void TweenRoof(float y, float duration, Ease ease)
	{
		throw new NotImplementedException("gap");
	}
}
