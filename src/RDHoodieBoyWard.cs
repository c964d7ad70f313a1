/*
 * Ward scene with a night layer and a row of lights whose alpha is either faded or set directly.
 */
using DG.Tweening;
using UnityEngine;

public class RDHoodieBoyWard : MonoBehaviour
{
	public RDRoom room;

	public GameObject night;

	public tk2dSprite[] lights = new tk2dSprite[0];

	public void SetMode(bool night)
	{
		this.night.SetActive(night);
	}

	public void ToggleAllLights(bool on, bool animate)
	{
		foreach (tk2dSprite light in lights)
		{
			// Kills any fade in progress so it cannot overwrite an instant change.
			light.DOKill();
			if (animate)
			{
				light.DOFade(on ? 1f : 0f, 0.5f);
			}
			else
			{
				light.color = light.color.WithAlpha(on ? 1f : 0f);
			}
		}
	}

	public void TurnOnLight(int index)
	{
		// Hides all lights instantly, then shows only the chosen one. The index must be inside
		// lights.
		ToggleAllLights(false, false);
		lights[index].color = lights[index].color.WithAlpha(1f);
	}
}
