/*
 * Drives a kaleidoscope oneshot level bar by bar. preactions and actions switch on the conductor's
 * bar number to change visual beat length, kaleidoscope speed and the hit slowdown, while the
 * public wave, kaleidoscope-color and rotation helpers are left for outside callers. actions at
 * bar 1 must run before the slowdown toggles in preactions at bars 9 to 19, because it creates the
 * handler those lines enable and disable. The per-frame rotation handler shares kaleidoAngle,
 * kaleidoRotSpeed and the kaleidoRotEnabled flag with the rotation helpers, and a volume tracker
 * tints the oneshot rows and hands.
 */
using System;
using System.Collections;
using RDLevelEditor;
using DG.Tweening;
using UnityEngine;

public class Level_SVT : LevelBase
{
	scrExecuteOnEveryHB shakeybeat;
	scrExecuteOnEveryBeat randombeat;
	public DG.Tweening.Tweener currentTween;

	/// <summary>
	/// Created in actions at bar 1 and null before that.
	/// </summary>
	scrExecuteOnHit slowdown;
	scrExecuteOnUpdate kaleidoRot;
	/// <summary>
	/// Degrees per second added to kaleidoAngle each frame; it stays 25 until EaseKaleidoRot
	/// replaces it with a tween from 0 to 10.
	/// </summary>
	float kaleidoRotSpeed = 25f;
	float kaleidoAngle;
	bool _kre;

	/// <summary>
	/// Scales wave height and width in SetWaveMode; wMode remembers the last mode applied so
	/// SetWaveMult can reapply it.
	/// </summary>
	float wMult = 1;
	int wMode;

	public Level_SVT(RDLevelData data): base(data) {}

	public override IEnumerator LoadBigAssets()
	{
		isOneRowButNotBoss = true;
		room0.kaleidoscopeMode = true;
		yield return null;
	}

	public override void preactions()
	{
		switch (conductor.barNumber)
		{
			case 1:
				conductor.visualBeatLengthMultiplier = 4;
				// Volume-driven tint: the setter maps a level x to additive and border colors for
				// both oneshot rows and all hands. For x = 0.1, col3 alpha is 0.6 and col4 is (1,
				// 2, 1, 1), so the glow grows quickly with volume.
				scrVolumeTracker.Add(new scrVolumeTracker.RDSetter<float>(delegate(float x)
				{
					if (oneshotRow == null) return;
					// Kaleidoscope colors are boosted tenfold by x with alpha forced to 1; their
					// midpoint is then pulled 40% toward white.
					Color col = (x * room0.kaleidoscope.colorA * 10f).WithAlpha(1);
					Color col2 = (x * room0.kaleidoscope.colorB * 10f).WithAlpha(1);
					Color col3 = Color.Lerp(col, col2, 0.5f);
					col3 = Color.Lerp(col3, Color.white, 0.4f);
					col3.a = 6f * x;

					oneshotRow.SetOverrideAdditiveColor(col3);
					Color col4 = new Color(1f, x * 20f, 1f, 10f * x);
					oneshotRow.SetBorderColor(col4, false, 1f);

					if (oneshotRowP2 != null)
					{
						oneshotRowP2.SetOverrideAdditiveColor(col3);
						oneshotRowP2.SetBorderColor(col4, false, 1f);
					}

					SetAllHandsAdditiveColor(col3);
					SetAllHandsBorderColor(col4.r, col4.g, col4.b, col4.a, 0);
				}), 0.03f, 0.3f);
				break;
			// Slowdown schedule: off from bar 9, on again at 12, off at 16 and on from 19; these
			// lines rely on the handler built in actions at bar 1.
			case 9: slowdown.enabled = false; break;
			case 12: case 19: slowdown.enabled = true; break;
			case 16: slowdown.enabled = false; break;
		}
	}

	public RowEntity oneshotRow
	{
		get {return game.rows[0].ent;}
	}

	public RowEntity oneshotRowP2
	{
		get {return game.rows[1].ent;}
	}

	bool kaleidoRotEnabled
	{
		get {return _kre;}
		// Turning rotation off also snaps the kaleidoscope camera back to no rotation, so a
		// stopped kaleidoscope never stays tilted.
		set {_kre = value; if (!value) {room0.kaleidoscope.kaleidoCam.transform.rotation = Quaternion.identity;}}
	}

	public override void actions()
	{
		switch (conductor.barNumber)
		{
			case 1:
				room0.kaleidoscopeMode = true;
				RDClass.Vfx.spriteGlowColor = Color.white;
				RDClass.Vfx.spriteGlowPower = 1f;
				slowdown = scrExecuteOnHit.Add(delegate
				{
					// Hits are ignored while game time speed is not 1, so a slowdown does not
					// start on top of another time change.
					if (RDTime.speed != 1f) return;
					// Kill(true) completes any running slowdown tween, which fires its OnComplete
					// and calls SetSlowdown(1f) before the new tween is built.
					if (currentTween != null) currentTween.Kill(true);
					// The getter reads game.oneshotSlowdownMultiplier when the tween starts, so it
					// eases from that value toward gc.svt_slowDownTo and then returns slowdown to
					// 1.
					currentTween = DOTween.To(delegate {return game.oneshotSlowdownMultiplier;}, delegate(float x) {game.SetSlowdown(x);},
						gc.svt_slowDownTo, gc.svt_slowDownDuration).SetEase(gc.svt_ease).OnComplete(delegate {game.SetSlowdown(1f);});
				}, HitType.Hit, true);

				kaleidoRot = scrExecuteOnUpdate.Add(delegate
				{
					if (!kaleidoRotEnabled) return;
					// Example: at the default 25 and a 0.04 s frame the angle grows by 1 degree;
					// it is never wrapped, only reset by DisableKaleidoRot.
					kaleidoAngle += Time.deltaTime * kaleidoRotSpeed;
					room0.kaleidoscope.kaleidoCam.transform.rotation = Quaternion.Euler(0, 0, kaleidoAngle);
				});

				// Rotation stays off until EnableKaleidoRot or EaseKaleidoRot is called.
				kaleidoRotEnabled = false;
				break;

			case 5:
				conductor.visualBeatLengthMultiplier = 2;
				break;

			case 9:
				conductor.visualBeatLengthMultiplier = 1;
				RDUtils.Shake(tkCam);
				// Speed changes compound: starting from S, bar 9 gives 2S, bar 13 S, bar 15 2S,
				// bar 17 4S and bar 19 back to S.
				room0.kaleidoscopeSpeed *= 2;
				break;

			case 11:
				RDUtils.Shake(tkCam);
				break;

			case 13:
				room0.kaleidoscopeSpeed /= 2;
				conductor.visualBeatLengthMultiplier = 2;
				printe("playing Interlude");
				ink.Run("diaSVT", "Interlude");
				break;

			case 15:
				conductor.visualBeatLengthMultiplier = 2;
				room0.kaleidoscopeSpeed *= 2;
				break;

			case 17:
				conductor.visualBeatLengthMultiplier = 1;
				room0.kaleidoscopeSpeed *= 2;
				break;

			case 18:
				conductor.visualBeatLengthMultiplier = .5f;
				break;

			case 19:
				room0.kaleidoscopeSpeed /= 4;
				break;
		}
	}

	/// <summary>
	/// Spotlights follow the beep count-in: index 0 on get, index 1 on set, hidden on go.
	/// </summary>
	public override void BeepGet(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		base.BeepGet(beepPeriod);
		RDClass.Vfx.oneshotSpotlights.Show(0);
	}

	public override void BeepSet(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		base.BeepSet(beepPeriod);
		RDClass.Vfx.oneshotSpotlights.Show(1);
	}

	public override void BeepGo(float beepPeriod, bool fromTop = false, int[] rooms = null)
	{
		RDClass.Vfx.oneshotSpotlights.Hide();
	}

	public void randombeatfn()
	{
		zoomout();
		// Example: Random.value 0.6 gives 2.4, rounded up to 3, so the screen is tiled 3×3; each
		// flip axis is chosen with even odds.
		int tile = Mathf.CeilToInt(UnityEngine.Random.value*4f);
		RDClass.Vfx.SetTileScreen(new Vector2(tile, tile));
		RDClass.Vfx.SetFlipScreenX((UnityEngine.Random.value < 0.5));
		RDClass.Vfx.SetFlipScreenY((UnityEngine.Random.value < 0.5));
	}
	public void randombeattame()
	{
		// Like randombeatfn but with at most 3 tiles per axis, and no zoom reset or flips.
		int tile = Mathf.CeilToInt(UnityEngine.Random.value*3f);
		RDClass.Vfx.SetTileScreen(new Vector2(tile, tile));
	}
	public void zoomin()
	{
		RDClass.Vfx.SetTileScreen(Vector2.one);
		RDClass.Vfx.SetFlipScreenX(false);
		RDClass.Vfx.SetFlipScreenY(false);
		// Tiling and flips are cleared first so the zoom shows a single unflipped screen.
		RDClass.Vfx.ZoomScreen(2f, 0.47f, 0.23f);
	}
	public void zoomout()
	{
		RDClass.Vfx.ZoomScreen(1f, 0f, 0f);
	}

	/// <summary>
	/// Empty override, so the base OnMistake is not run for this level.
	/// </summary>
	public override void OnMistake(RowEntity ent = null)
	{
	}

	void SetKaleidoscopeColor0(float r, float g, float b)
	{
		room0.kaleidoscope.colorA = new Color(r, g, b, 1f);
	}
	void SetKaleidoscopeColor1(float r, float g, float b)
	{
		room0.kaleidoscope.colorB = new Color(r, g, b, 1f);
	}
	public void WhiteKaleidoscope()
	{
		SetKaleidoscopeColor0(1f, 1f, 1f);
		SetKaleidoscopeColor1(1f, 1f, 1f);
	}
	public void NormalKaleidoscope()
	{
		SetKaleidoscopeColor0(1f, 0f, 0.4f);
		SetKaleidoscopeColor1(0f, 0.4f, 1f);
	}

	/// <summary>
	/// Mode 0 sets both kaleidoscope colors, 1 only colorA and 2 only colorB; any other mode
	/// changes nothing.
	/// </summary>
	public void ColorKaleidoscope(float r, float g, float b, int mode)
	{
		if (mode == 0 || mode == 1) SetKaleidoscopeColor0(r,g,b);
		if (mode == 0 || mode == 2) SetKaleidoscopeColor1(r,g,b);
	}

	public void EnableKaleidoRot()
	{
		kaleidoRotEnabled = true;
	}

	public void EaseKaleidoRot()
	{
		kaleidoRotEnabled = true;
		// Speed starts at 0 and tweens up to 10 over 2 seconds; OnComplete pins the final value at
		// exactly 10.
		kaleidoRotSpeed = 0;
		DOTween.To(delegate {return kaleidoRotSpeed;}, delegate(float s){kaleidoRotSpeed = s;}, 10f, 2f)
			.OnComplete(delegate {kaleidoRotSpeed = 10f;});
	}

	public void DisableKaleidoRot()
	{
		// Zeroing the angle makes the next enable start from an unrotated view.
		kaleidoAngle = 0;
		kaleidoRotEnabled = false;
	}

	public void SetWaveMult(float mult)
	{
		wMult = mult;
		// Reapplies the last wave mode so the new multiplier takes effect at once.
		SetWaveMode(wMode);
	}

	public void SetWaveMode(int waveMode)
	{
		// Each case sets the oneshot type and multipliers on row 0, and on row 1 when it exists;
		// an unknown mode changes nothing and leaves wMode as it was. Example: wMult 2 with mode 2
		// gives 3 for height and width.
		switch (waveMode)
		{
			// Normal Wave
			case 0:
				SetOneshotType(0, "BoomAndRush");
				oneshotRow.oneshotRowController.waveHeightMultiplier = 1f * wMult;
				oneshotRow.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				if (oneshotRowP2 != null)
				{
					SetOneshotType(1, "BoomAndRush");
					oneshotRowP2.oneshotRowController.waveHeightMultiplier = 1f * wMult;
					oneshotRowP2.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				}
				wMode = 0;
				break;

			// Small Wave
			case 1:
				SetOneshotType(0, "Spring");
				oneshotRow.oneshotRowController.waveHeightMultiplier = 1f * wMult;
				oneshotRow.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				if (oneshotRowP2 != null)
				{
					SetOneshotType(1, "Spring");
					oneshotRowP2.oneshotRowController.waveHeightMultiplier = 1f * wMult;
					oneshotRowP2.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				}
				wMode = 1;
				break;

			// Big Wave
			case 2:
				SetOneshotType(0, "Spring");
				oneshotRow.oneshotRowController.waveHeightMultiplier = 1.5f * wMult;
				oneshotRow.oneshotRowController.waveWidthMultiplier = 1.5f * wMult;
				if (oneshotRowP2 != null)
				{
					SetOneshotType(1, "Spring");
					oneshotRowP2.oneshotRowController.waveHeightMultiplier = 1.5f * wMult;
					oneshotRowP2.oneshotRowController.waveWidthMultiplier = 1.5f * wMult;
				}
				wMode = 2;
				break;

			// Static Wave
			case 3:
				SetOneshotType(0, "Spike");
				oneshotRow.oneshotRowController.waveHeightMultiplier = 1f * wMult;
				oneshotRow.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				if (oneshotRowP2 != null)
				{
					SetOneshotType(1, "Spike");
					oneshotRowP2.oneshotRowController.waveHeightMultiplier = 1f * wMult;
					oneshotRowP2.oneshotRowController.waveWidthMultiplier = 1f * wMult;
				}
				wMode = 3;
				break;
		}
	}
}
