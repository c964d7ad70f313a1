/*
 * Animates a desert train scene as endless scrolling layers. Sandhills, tracks, sand, the
 * foreground and a spinning tumbleweed move on looping tweens kept in xTweens, while the wheel
 * links trace curved paths kept in linkTweens. The train body bumps on a 0.3 s loop, and
 * CheckForBumpyRows makes the row container bump in the same phase only when the train is active,
 * it is day and rows are set. Setting xReversed turns every looping tween around in place, and
 * Update starts one tumbleweed pass at a time after a random delay.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RDTrain : RDEnvironment
{
	/// <summary>
	/// Serves as the stagger between constellation fades and as the unit for tumbleweed pass
	/// durations.
	/// </summary>
	private const float FrameDuration = 0.15f;

	public bool isDay;
	public bool trainActive;

	[Header("Day Night")]
	public Color nightColor;
	public GameObject dayContainer, nightContainer;
	public tk2dSprite[] nightTintSprites;
	public tk2dTiledSprite[] nightTintTiledSprites;

	bool _xReversed;
	/// <summary>
	/// The setter calls UpdateReversedStatus only when the value changes, so assigning the same
	/// value again leaves the tween directions alone.
	/// </summary>
	public bool xReversed
	{
		get { return _xReversed; }
		set
		{
			_xReversed = value;
			if (_xReversed != prevReversed)
				UpdateReversedStatus();
			prevReversed = _xReversed;
		}
	}
	bool prevReversed;

	[Header("Train")]

	public Transform trainDay;
	public Transform trainNight;
	public float trainYDistance;

	[Header("Wheels Link")]
	public Transform[] wheelsLink;
	public float wheelsLinkAnimDuration;
	public float wheelsLinkXDistance;
	public float wheelsLinkYDistance;
	public AnimationCurve wheelsLinkXCurve;
	public AnimationCurve wheelsLinkYCurve;

	public Transform wheels;

	[Header("Tracks")]
	public Transform tracks;
	public float tracksXDistance;

	[Header("Sand")]
	public Transform sand;
	public float sandXDistance;

	[Header("Forefround container")]
	public Transform foregroundContainer;
	public float foregroundContainerXDistance;

	[Header("Tumbleweed")]
	public Transform tumbleweed;
	public float tumbleweedXDistance;
	public float tumbleweedMinFrameAnimDuration, tumbleweedMaxFrameAnimDuration;
	public float tumbleweedMinY, tumbleweedMaxY;
	public float tumbleweedMinScale, tumbleweedMaxScale;
	public float tumbleweedMinDelay, tumbleweedMaxDelay;

	float tumbleweedStartX;
	float tumbleweedTargetX;

	[Header("Sandhills")]
	public Transform sandhills;
	public float sandhillsXDistance;
	public AnimationCurve sandhillsAnimCurve;
	[Header("Constellations")]
	public tk2dSprite[] constellations;
	public AnimationCurve constellationsAnimCurve;

	[Header("Sky")]
	public tk2dSprite daySky;
	public tk2dSprite nightSky;

	[Header("HeadlightGlows")]
	public tk2dSprite headlightGlows;
	public AnimationCurve headlightGlowsAnimCurve;

	[NonSerialized]
	public Transform rowContainer;
	Tween trainTween;
	Tween rowTween;
	Tween tumbleweedTween;

	List<Tween> xTweens = new List<Tween>();
	List<Tween> linkTweens = new List<Tween>();

	int startFrame;
	/// <summary>
	/// Starts at zero, so the first tumbleweed pass begins on the first Update.
	/// </summary>
	float tumbleweedtimeToPlay;
	bool tumbleweedAnimated;

	protected override void Start()
	{
		base.Start();

		tumbleweedStartX = tumbleweed.localPosition.x;
		tumbleweedTargetX = tumbleweed.localPosition.x + tumbleweedXDistance;

		StartCoroutine(PlayAnimation());
	}

	private IEnumerator PlayAnimation()
	{
		// Waits one frame, then reads the current local positions as the start of every tween
		// below.
		yield return null;

		float constellationOffset = 0;

		foreach(var constellation in constellations)
		{
			// Each constellation fades on its own three-second loop and starts FrameDuration after
			// the previous one, giving delays of 0, 0.15, 0.3 s and so on.
			DOTween.To(() => constellation.color, x => constellation.color = x, Color.clear, 3f).SetEase(constellationsAnimCurve).SetLoops(-1).SetDelay(constellationOffset);
			constellationOffset += FrameDuration;
		}

		DOTween.To(() => headlightGlows.color, x => headlightGlows.color = x, Color.clear, 3f).SetEase(headlightGlowsAnimCurve).SetLoops(-1);

		// sandhills
		float targetX = sandhills.localPosition.x + sandhillsXDistance;
		// Each layer moves by its distance and then restarts from its start position; the tweens
		// go into xTweens so UpdateReversedStatus can turn them around.
		xTweens.Add(sandhills.DOLocalMoveX(targetX, 1.5f, true).SetLoops(-1));

		// tracks
		targetX = tracks.localPosition.x + tracksXDistance;
		xTweens.Add(tracks.DOLocalMoveX(targetX, 0.3f, true).SetLoops(-1));

		// sand
		targetX = sand.localPosition.x + sandXDistance;
		xTweens.Add(sand
			.DOLocalMoveX(targetX, 1.5f, true)
			.SetEase(Ease.Linear)
			.SetLoops(-1));

		// foreground container
		targetX = foregroundContainer.localPosition.x + foregroundContainerXDistance;
		xTweens.Add(foregroundContainer
			.DOLocalMoveX(targetX, 1.5f, true)
			.SetEase(Ease.Linear)
			.SetLoops(-1));

		// tumbleweed
		var pos = new Vector3(0, 0, -360);
		xTweens.Add(tumbleweed
			.DORotate(pos, 0.75f, RotateMode.LocalAxisAdd)
			.SetEase(Ease.Linear)
			.SetLoops(-1));

		float trainY = trainDay.localPosition.y - trainYDistance;
		// The train body and the rows share this 0.3 s loop, which lets CheckForBumpyRows match
		// the row phase to trainTween.position.
		trainTween = trainDay.DOLocalMoveY(trainY, 0.3f, true).SetLoops(-1);

		if (rowContainer != null && isDay && trainActive)
		{
			float y = rowContainer.localPosition.y - trainYDistance;
			rowTween = rowContainer.DOLocalMoveY(y, 0.3f, true).SetLoops(-1);
		}

		// Wheel links are phased in groups of three, each a third of a period apart; with duration
		// 0.6 the offsets run 0, 0.2, 0.4, then 0, 0.2, 0.4 again.
		float duration = wheelsLinkAnimDuration / 3f;
		float timeOffset = 0f;
		int count = 0;
		foreach (Transform link in wheelsLink)
		{
			float x = link.localPosition.x - wheelsLinkXDistance;
			linkTweens.Add(link.DOLocalMoveX(x, wheelsLinkAnimDuration, true)
				.SetEase(wheelsLinkXCurve)
				.SetLoops(-1)
				.SetDelay(timeOffset));

			float y = link.localPosition.y + wheelsLinkYDistance;
			linkTweens.Add(link.DOLocalMoveY(y, wheelsLinkAnimDuration, true)
				.SetEase(wheelsLinkYCurve)
				.SetLoops(-1)
				.SetDelay(timeOffset));

			timeOffset += duration;

			count++;
			if (count == 3)
			{
				timeOffset = 0f;
				count = 0;
			}
		}
	}

	private void Update()
	{
		if (Time.time >= tumbleweedtimeToPlay && !tumbleweedAnimated)
		{
			AnimateTumbleweed();
		}
	}

	private void AnimateTumbleweed()
	{
		tumbleweedAnimated = true;

		// Random y position because we do not want to start the tumbleweed in the exact same position
		tumbleweed.localPosition = tumbleweed.localPosition.WithX(tumbleweedStartX);

		float posY = UnityEngine.Random.Range(tumbleweedMinY, tumbleweedMaxY);
		tumbleweed.localPosition = tumbleweed.localPosition.WithY(posY);

		float distance = tumbleweedMaxY - tumbleweedMinY;
		// Lower positions get a larger scale: with a y range of 0 to 10 and a scale range of 0.5
		// to 1, y 0 gives 1, y 5 gives 0.75 and y 10 gives 0.5.
		float scale = tumbleweedMinScale + ((tumbleweedMaxScale - tumbleweedMinScale) * ((distance - (posY - tumbleweedMinY)) / distance));
		tumbleweed.localScale = Vector3.one * scale;

		// The duration is counted in 0.15 s frames, so a roll of 20 gives a 3 s pass.
		float duration = FrameDuration * UnityEngine.Random.Range(tumbleweedMinFrameAnimDuration, tumbleweedMaxFrameAnimDuration);
		// OnComplete clears tumbleweedAnimated so Update starts the next pass after the delay, and
		// OnRewind kills the tween once a backwards pass reaches its start.
		tumbleweedTween = tumbleweed.DOLocalMoveX(tumbleweedTargetX, duration).SetEase(Ease.Linear).OnComplete(
				() =>
				{
					// play animation again after a certain amount of time
					tumbleweedtimeToPlay = Time.time + UnityEngine.Random.Range(tumbleweedMinDelay, tumbleweedMaxDelay);
					tumbleweedAnimated = false;
				}
			).OnRewind(() => tumbleweedTween.Kill(true));

		if (xReversed)
		{
			// In reverse, the pass starts near its end and is flipped, so the tumbleweed travels
			// from the target X back toward the start X.
			tumbleweedTween.fullPosition = duration * 0.99f;
			tumbleweedTween.Flip();
		}
	}

	public void SetNightMode(bool night)
	{
		isDay = !night;
		var color = night ? nightColor : Color.white;
		foreach (tk2dSprite spr in nightTintSprites)
			spr.color = color;

		foreach (tk2dTiledSprite spr in nightTintTiledSprites)
			spr.color = color;

		nightContainer.gameObject.SetActive(night);
		dayContainer.gameObject.SetActive(!night);

		CheckForBumpyRows();
	}

	public void ToggleTrain(bool activeTrain)
	{
		trainActive = activeTrain;

		tracks.gameObject.SetActive(activeTrain);

		foreach (Transform wheel in wheels)
			wheel.gameObject.SetActive(activeTrain);

		// Every child of the day and night containers except the sky sprite follows the train
		// toggle, so the sky stays visible when the train is off.
		foreach (Transform child in dayContainer.transform)
		{
			if (child.GetComponent<tk2dSprite>() == null || child.GetComponent<tk2dSprite>() != daySky)
			{
				child.gameObject.SetActive(activeTrain);
			}
		}

		foreach (Transform child in nightContainer.transform)
		{
			if (child.GetComponent<tk2dSprite>() == null || child.GetComponent<tk2dSprite>() != nightSky)
			{
				child.gameObject.SetActive(activeTrain);
			}
		}

		CheckForBumpyRows();
	}

	/// <summary>
	/// Starts a new row tween synced to the train's bump phase, or stops bouncing. A new tween is
	/// made on each call, and the earlier one is rewound and killed first.
	/// </summary>
	public void CheckForBumpyRows()
	{
		if (trainTween != null && trainActive && isDay && rowContainer != null)
		{
			if (rowTween != null)
			{
				// Rewinding first puts the rows back at their rest y, so the new target below is
				// measured from rest and not from a mid-bump position.
				rowTween.Rewind();
				rowTween.Kill(false);
			}
			float y = rowContainer.localPosition.y - trainYDistance;
			rowTween = rowContainer.DOLocalMoveY(y, 0.3f, true).SetLoops(-1);
			// Jumps the new tween to the train's current loop position so the rows and the train
			// bump together.
			rowTween.Goto(trainTween.position, true);
		}
		else
			if (rowTween != null)
			rowTween.Kill(false);
	}

	void UpdateReversedStatus()
	{
		if (xReversed)
		{
			foreach (Tween tween in xTweens)
			{
				// Adding 100000 whole durations keeps the same phase but gives backwards playback
				// many loops to run through before reaching zero; with duration 1.5 and position
				// 0.4, the new position is 150000.4.
				float pos = tween.fullPosition;
				tween.PlayBackwards();
				float dur = tween.Duration(false);
				tween.fullPosition = pos + (dur * 100000);
			}

			foreach (Tween tween in linkTweens)
			{
				float pos = tween.fullPosition;
				tween.PlayBackwards();
				float dur = tween.Duration(false);
				tween.fullPosition = pos + (dur * 100000);
			}

			if (tumbleweedTween != null)
			{
				tumbleweedTween.PlayBackwards();
			}
		}
		else
		{
			foreach (Tween tween in xTweens)
			{
				// When playing forward again, the modulo folds the position back into the first
				// loop at the same phase, so 150000.4 with duration 1.5 gives 0.4.
				float pos = tween.fullPosition;
				tween.PlayForward();
				float dur = tween.Duration(false);
				tween.fullPosition = pos % dur;
			}

			foreach (Tween tween in linkTweens)
			{
				float pos = tween.fullPosition;
				tween.PlayForward();
				float dur = tween.Duration(false);
				tween.fullPosition = pos % dur;
			}

			if (tumbleweedTween != null)
			{
				tumbleweedTween.PlayForward();
			}
		}
	}
}
