/*
 * Drives the samurai ward backdrop: lanterns slide into view, the doors open either animated or
 * straight to their end state, and the lanterns then bob in a staggered idle loop.
 * SetToEmptyVersion stores the empty flag that OpenDoors reads to pick the doors animator and to
 * skip the particles and landscape, so it has to be called first. SetOldVersion switches the
 * lantern container and vase between two layouts. OpenDoors is a coroutine that finishes only once
 * the animated doors stop playing.
 */
using System.Collections;
using RDLevelEditor;
using DG.Tweening;
using UnityEngine;

public class RDSamuraiWard : RDBase
{
	/// <summary>
	/// Set only by SetToEmptyVersion, and false until then, so OpenDoors uses the full version by
	/// default.
	/// </summary>
	bool isEmpty;

	public float oldLanternsY, newLanternsY;
	public Vector2 oldVasePos, newVasePos;

	[Header("Show Lanterns")]
	public tk2dSpriteAnimator[] lanternTails;
	
	public Transform lanternsMasterContainer;
	public Transform lanternsContainer;
	public float showLanternsDuration;
	public Ease showLanternsEase;
	public float showLanternsTargetY;

	[Header("Lanterns Idle")]
	public float lanternIdleDuration;
	public Ease lanternIdleEase;
	public float lanternIdleHeight;
	public tk2dSpriteAnimator[] lanterns;
	
	[Header("Open Doors")]
	public tk2dSpriteAnimator backgroundDoors;
	public tk2dSpriteAnimator backgroundDoorsEmpty;

	public tk2dSpriteAnimator vase;
	public tk2dSpriteAnimator particleEffects;
	public GameObject landscape;
	public tk2dSprite[] lanternGlows;
	public Color lanternGlowColor;
	public tk2dSprite particle1;
	public tk2dSprite particle2;
	public GameObject letterBox;

	public void ShowLanterns()
	{
		lanternsContainer.transform.DOLocalMoveY(showLanternsTargetY, showLanternsDuration).SetEase(showLanternsEase);
	}

	public IEnumerator OpenDoors(bool instant, bool lightLanterns = true)
	{
		if (!isEmpty)
		{
			// The two particle sprites fade in opposite directions on endless yoyo loops, and the
			// 0.2 s delay on the second keeps them out of step.
			particle1.DOColor(Color.clear, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			particle2.DOColor(Color.white, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetDelay(0.2f);
			particleEffects.Play();
		}

		tk2dSpriteAnimator bgDoors = isEmpty ? backgroundDoorsEmpty : backgroundDoors;

		if (!instant)
		{
			bgDoors.Play();

			if (lightLanterns)
			{
				vase.Play();
				foreach (var lantern in lanterns)
					lantern.Play();

				foreach (var glow in lanternGlows)
					glow.DOColor(lanternGlowColor, 0.5f);
			}

			landscape.SetActive(!isEmpty);

			// This waits on whichever doors animator was played.
			yield return new WaitUntil(() => !bgDoors.Playing);
		} 
		else
		{
			// The instant path skips all animation and sets end states directly: lanterns at their
			// shown height, a fixed doors frame, the vase frame and the full glow color.
			lanternsContainer.transform.localPosition = lanternsContainer.transform.localPosition.WithY(showLanternsTargetY);
			bgDoors.Sprite.SetSprite(scrVfxControl.instance.scBackground, "SamuraiWard_BackgroundDoorsEmpty/3");

			if (lightLanterns)
			{
				vase.Sprite.SetSprite(scrVfxControl.instance.scBackground, "SamuraiWard_VaseSS/0");

				foreach (tk2dSprite lanternGlow in lanternGlows)
					lanternGlow.color = lanternGlowColor;
			}

			landscape.SetActive(!isEmpty);
		}

		if (lightLanterns)
			PlayLanternIdle();

		// Lantern tails get their looping clip only in the instant path.
		if (instant)
			foreach (var lanternTail in lanternTails)
				lanternTail.Play("SamuraiWard_LanternTailLoop", true);
	}

	public void PlayLanternIdle()
	{
		int i = 0;
		foreach (var lantern in lanterns)
		{
			lantern.Play("SamuraiWard_LanternIdle", true);
			float y = lantern.transform.localPosition.y + lanternIdleHeight;
			// Spreads the idle starts evenly over one period; with duration 2 and four lanterns,
			// the delays are 0, 0.5, 1 and 1.5 s.
			float delay = lanternIdleDuration / lanterns.Length * i++;
			lantern.transform.DOLocalMoveY(y, lanternIdleDuration).SetEase(lanternIdleEase).SetLoops(-1, LoopType.Yoyo).SetDelay(delay);
		}
	}

	public void SetToEmptyVersion(bool empty)
	{
		isEmpty = empty;

		backgroundDoors.gameObject.SetActive(!empty);
		backgroundDoorsEmpty.gameObject.SetActive(empty);
		particle1.gameObject.SetActive(!empty);
		particle2.gameObject.SetActive(!empty);
		particleEffects.gameObject.SetActive(!empty);
	}

	public void SetOldVersion(bool old)
	{
		RDUtils.LocalMoveY(lanternsMasterContainer, old ? oldLanternsY : newLanternsY);
		vase.transform.localPosition = (Vector2)(old ? oldVasePos : newVasePos);
		SetVaseForeground(!old);
		letterBox.SetActive(old);
	}

	public void SetVaseForeground(bool foreground)
	{
		string layer = (foreground ? RDSortingLayer.Foreground : RDSortingLayer.BackgroundB).ToString();
		vase.GetComponent<Renderer>().sortingLayerName = layer;
	}

	private void OnDestroy()
	{
		// The idle yoyo tweens on lantern transforms loop forever, so they are killed here;
		// destroyed lanterns compare equal to null and are skipped.
		foreach(var lantern in lanterns)
		{
			if(lantern != null)
				DOTween.Kill(lantern.transform);
		}
	}
}
