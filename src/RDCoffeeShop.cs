using System;
using UnityEngine;

public class RDCoffeeShop : MonoBehaviour
{
	public tk2dSpriteAnimator coffeeMan;
	public GameObject countertop;
	public GameObject countertopSpecial;
	public GameObject countertopBackground;
	public tk2dSprite[] cups_4 = new tk2dSprite[0];
	public tk2dSprite[] cups_8 = new tk2dSprite[0];
	public tk2dSprite[] cups_12 = new tk2dSprite[0];
	public tk2dSprite[] fgSprites = new tk2dSprite[0];
	public tk2dSprite lights;
	public tk2dSprite lights_night;

	public void OnlyBackground()
	{
		throw new NotImplementedException("gap");
	}

	public void OnlyForeground()
	{
		throw new NotImplementedException("gap");
	}

	public void SetNight(bool night)
	{
		throw new NotImplementedException("gap");
	}

	public void TransitionToNight()
	{
		throw new NotImplementedException("gap");
	}

	public void SetLights(int index)
	{
		throw new NotImplementedException("gap");
	}

	public void OpenDoor(bool open, bool instant = false)
	{
		throw new NotImplementedException("gap");
	}

	public void ShowOrHideCustomers(int from, int to, bool hide, float duration)
	{
		throw new NotImplementedException("gap");
	}

	public void SlideCoffeeMan(bool show)
	{
		throw new NotImplementedException("gap");
	}
}
