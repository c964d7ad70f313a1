/*
 * Drives a coffee shop set: it toggles its parts, fades lights and customers, opens the door after
 * a delay, and slides the coffeeMan animator in and out along x. Tweens on the same target are
 * killed before new ones start, so repeated calls replace each other instead of stacking.
 */
using DG.Tweening;
using UnityEngine;

public class RDCoffeeShop : MonoBehaviour
{
	public tk2dSpriteAnimator coffeeMan;
	public GameObject countertop;
	public GameObject countertopSpecial;
	public GameObject countertopBackground;
	public GameObject background;
	public GameObject foreground;
	public GameObject night;
	public GameObject doorOpened;
	public tk2dSprite[] cups_4 = new tk2dSprite[0];
	public tk2dSprite[] cups_8 = new tk2dSprite[0];
	public tk2dSprite[] cups_12 = new tk2dSprite[0];
	public tk2dSprite[] fgSprites = new tk2dSprite[0];
	public tk2dSprite[] customers = new tk2dSprite[0];
	public tk2dSprite lights;
	public tk2dSprite lights_night;
	public float coffeeManShownX;
	public float coffeeManHiddenX = -100f;
	public float doorDuration = 0.25f;
	public float nightTransitionDuration = 2f;
	private Tween doorTween;

	public void OnlyBackground()
	{
		foreground.SetActive(false);
	}

	public void OnlyForeground()
	{
		background.SetActive(false);
	}

	public void SetNight(bool night)
	{
		this.night.SetActive(night);
		lights.gameObject.SetActive(!night);
		lights_night.gameObject.SetActive(night);
	}

	public void TransitionToNight()
	{
		SetNight(true);
		lights_night.color = lights_night.color.WithAlpha(0f);
		// Alpha is set to 0 first so the night lights, just activated by SetNight, start invisible
		// and fade to full over nightTransitionDuration.
		lights_night.DOFade(1f, nightTransitionDuration);
	}

	public void SetLights(int index)
	{
		lights.SetSprite(index);
	}

	public void OpenDoor(bool open, bool instant = false)
	{
		// Cancels a pending delayed switch so only the latest call decides the door's state; an
		// instant call also cancels one.
		doorTween?.Kill();
		if (instant)
		{
			doorOpened.SetActive(open);
			return;
		}
		// The switch happens once doorDuration has passed in scaled time, since the delayed call
		// is not told to ignore time scale.
		doorTween = DOVirtual.DelayedCall(doorDuration, () => doorOpened.SetActive(open), false);
	}

	public void ShowOrHideCustomers(int from, int to, bool hide, float duration)
	{
		// Both ends are inclusive: from 1 to 3 fades customers 1, 2 and 3. Indices must be inside
		// the customers array.
		for (int i = from; i <= to; i++)
		{
			customers[i].DOKill();
			customers[i].DOFade(hide ? 0f : 1f, duration);
		}
	}

	public void SlideCoffeeMan(bool show)
	{
		coffeeMan.transform.DOKill();
		// The slide always takes 0.3 seconds, towards coffeeManShownX or coffeeManHiddenX.
		coffeeMan.transform.DOLocalMoveX(show ? coffeeManShownX : coffeeManHiddenX, 0.3f);
	}
}
