/*
 * Tints the ward for night mode and runs looping alpha fades on the blue and vending machine
 * lights. Night mode and the halloween flag together decide the light color, and each setter
 * recomputes it, so either may be set first.
 */
using DG.Tweening;
using UnityEngine;

public class SVTWard : RDEnvironment
{
	public tk2dSprite[] tk2dSprites;
	public tk2dSprite blueLights;
	public tk2dSprite vendingMachineLights;
	public AnimationCurve blueLightsCurve;
	public AnimationCurve vendingMachineLightsCurve;
	public float blueLightsDuration;
	public float vendingMachineLightsDuration;
	
	public WallClock clock;
	
	public tk2dSprite[] lights;
	public Color baseLightColor;
	public Color halloweenLightColor;

	public tk2dSpriteAnimator windowMan;

	bool nightMode;

	bool _halloweenMode;
	public bool halloweenMode
	{
		get
		{
			return _halloweenMode;
		}
		set
		{
			// Decorations show only while the level select scene exists, and the lights take the
			// halloween color only at night.
			bool inLevelSelect = scnLevelSelect.instance != null;

			// halloween decorations
			foreach (GameObject obj in halloweenObjects)
				obj.SetActive(value && inLevelSelect);

			// halloween lighting
			Color color = nightMode && value ? halloweenLightColor : baseLightColor;
			foreach (tk2dSprite spr in lights)
				spr.color = color;

			_halloweenMode = value;
		}
	}

	public GameObject[] halloweenObjects;

	public void SetNightMode(bool night)
	{
		Color c = Color.white;
		// The night tint is a bluish grey of RGB 100, 100, 130 over 255 and is fully opaque; null
		// sprites are skipped.
		Color night60 = new Color(100 / 255f, 100 / 255f, 130 / 255f, 255 / 255f);
		Color nightColor = night ? night60 : c;

		foreach (tk2dSprite spr in tk2dSprites)
			if (spr != null)
				spr.color = nightColor;

		clock.Tint(nightColor);

		Color color = night && halloweenMode ? halloweenLightColor : baseLightColor;
		foreach (tk2dSprite spr in lights)
			spr.color = color;

		nightMode = night;
	}

	protected override void Start()
	{
		base.Start();
		AnimateSpriteAlpha(blueLights, blueLightsDuration, blueLightsCurve);
		AnimateSpriteAlpha(vendingMachineLights, vendingMachineLightsDuration, vendingMachineLightsCurve);
	}

	public void AnimateSpriteAlpha(tk2dSprite sprite, float duration, AnimationCurve curve)
	{
		// Fades toward transparent white along the curve and restarts from the sprite's starting
		// color on each loop.
		Color alphaZero = new Color(1f, 1f, 1f, 0);
		sprite.DOColor(alphaZero, duration).SetEase(curve).SetLoops(-1, LoopType.Restart);
	}
}
