/*
 * Per-room visual effects for a rhythm level: camera shake on hits, vignette, kaleidoscope, cross,
 * ember, rotating-voxel and space backdrops, wavy row offsets, count text over beatboxes,
 * two-player sync text, shockwaves and custom texture layers. Each backdrop effect is instantiated
 * lazily on first enable, shifted right by RoomsXOffset times the room index so each room's copy
 * stays apart, and then toggled by activating its GameObject. Turning a backdrop on or off also
 * rewrites the room camera's clear flags so the backdrop shows through, and the last of these
 * setters to run decides those flags. Setters that forward colour, speed or emission to an effect
 * need its instance to exist, so its mode setter or preload must run first.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using RDLevelEditor;
using RhythmTools;
using TMPro;
using UnityEngine;
public partial class RDRoom : RDBase {

	/// <summary>
	/// Applies the material only to rows that have an entity and belong to this room, matched by
	/// room index.
	/// </summary>
	public void UseMaterial (RDShaderProperties material) {
		foreach (var r in game.rows) {
			if (r.ent != null && r.room == index) {
				r.ent.SetMaterial(true, material);
			}
		}
	}

	/// <summary>
	/// The hit callback is registered once and kept in fxShakeOnHit; later calls only replace its
	/// action, so the most recent count and amount are what every later hit uses.
	/// </summary>
	public void SetShakeIntensityOnHit(int count, int amount) {
		if (fxShakeOnHit == null) {
			fxShakeOnHit = scrExecuteOnHit.Add(null, HitType.Hit, true);
		}
		fxShakeOnHit.action = () => {
			RDUtils.Shake(this.camera, count, amount);
		};
	}

	/// <summary>
	/// Shares the same hit callback as SetShakeIntensityOnHit, so whichever of the two ran last
	/// sets the shake.
	/// </summary>
	public void SetShakeIntensityDefault (shakeIntensityPreset preset) {
		if (fxShakeOnHit == null) {
			fxShakeOnHit = scrExecuteOnHit.Add(null, HitType.Hit, true);
		}
		// Starting values are 3 and 2, so any preset not named in the switch shakes like Dubstep;
		// OneshotLarge raises them to 10 and 5.
		int shakeCount = 3;
		int shakeAmount = 2;

		switch (preset) {
		case shakeIntensityPreset.Dubstep:
			shakeCount = 3;
			shakeAmount = 2;
			break;
		case shakeIntensityPreset.OneshotLarge:
			shakeCount = 10;
			shakeAmount = 5;
			break;
		}

		fxShakeOnHit.action = () => {
			RDUtils.Shake(camera, shakeCount, shakeAmount);
		};
	}

	/// <summary>
	/// The vignette is reparented to the camera and placed 1.5 units ahead in local z on every
	/// call, so it follows the camera before it is shown.
	/// </summary>
	public void SetVignette (bool enabled) {
		vignette.transform.parent = camera.transform;
		vignette.transform.localPosition = new Vector3(0, 0, 1.5f);
		vignette.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// Repositions like SetVignette so the alpha change is seen even if SetVignette was never
	/// called; only the alpha channel of the existing colour changes.
	/// </summary>
	public void SetVignetteAlpha (float alpha) {
		vignette.transform.parent = camera.transform;
		vignette.transform.localPosition = new Vector3(0, 0, 1.5f);
		vignette.color = vignette.color.WithAlpha(alpha);
	}

	public bool kaleidoscopeMode {
		get { return mKaleidoscopeMode; }
		set {
			mKaleidoscopeMode = value;
			// The instance is created only on the first enable and reused afterwards; for room
			// index 2 it sits at 2 * RoomsXOffset on x.
			if(mKaleidoscopeMode && kaleidoscope == null) {
				kaleidoscope = Instantiate(kaleidoscopePrefab, gm.parentContainer).GetComponent<RDKaleidoscope>();
				kaleidoscope.transform.LocalMoveX(RoomsXOffset * index);
				kaleidoscope.room = this;
			}
			if (kaleidoscope != null) {
				kaleidoscope.gameObject.SetActive(mKaleidoscopeMode);
			}
			kaleidoscope?.ToggleVolumeTracker(mKaleidoscopeMode);
			// In multiroom levels the effect camera renders into the room camera's target texture
			// and the room camera clears only depth, so the room draws on top of the effect. With
			// a single room, the clear flags are set to Nothing so nothing is cleared before the
			// room camera draws.
			if(scnGame.instance.currentLevel.multiroom){
				if (mKaleidoscopeMode){
					kaleidoscope.kaleidoCam.targetTexture = camera.targetTexture;
					camera.clearFlags = CameraClearFlags.Depth;
				}else{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}else{
				camera.clearFlags = mKaleidoscopeMode ? CameraClearFlags.Nothing : CameraClearFlags.SolidColor;
			}
		}
	}
	/// <summary>
	/// This and the other kaleidoscope forwarders dereference the instance directly, so
	/// kaleidoscopeMode must have been set true at least once before they are used.
	/// </summary>
	public Color kaleidoscopeColor0 {
		set {
			kaleidoscope.SetColor(0, value);
		}
	}

	public Color kaleidoscopeColor1 {
		set {
			kaleidoscope.SetColor(1, value);
		}
	}

	public float kaleidoscopeSpeed {
		get { return kaleidoscope.speed; }
		set {
			kaleidoscope.SetSpeed(value);
		}
	}

	public float kaleidoscopeEmissionRate {
		set => kaleidoscope.SetEmissionRate(value);
	}

	/// <summary>
	/// Same lifecycle and clear-flag handling as kaleidoscopeMode, but for the cross variant, which
	/// has its own instance and flag.
	/// </summary>
	public bool kaleidoscopeModeCross {
		get { return mKaleidoscopeModeCross; }
		set {
			mKaleidoscopeModeCross = value;
			if(mKaleidoscopeModeCross && mKaleidoscopeCross == null) {
				mKaleidoscopeCross = Instantiate(kaleidoscopeCrossPrefab, gm.parentContainer).GetComponent<RDKaleidoscope>();
				mKaleidoscopeCross.transform.LocalMoveX(RoomsXOffset * index);
				mKaleidoscopeCross.room = this;
			}
			if (mKaleidoscopeCross != null) {
				mKaleidoscopeCross.gameObject.SetActive(mKaleidoscopeModeCross);
			}
			if(scnGame.instance.currentLevel.multiroom){
				if (mKaleidoscopeModeCross){
					mKaleidoscopeCross.kaleidoCam.targetTexture = camera.targetTexture;
					camera.clearFlags = CameraClearFlags.Depth;
				}else{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}else{
				camera.clearFlags = mKaleidoscopeModeCross ? CameraClearFlags.Nothing : CameraClearFlags.SolidColor;
			}
		}
	}

	public Color kaleidoscopeCrossColor0 {
		set {
			mKaleidoscopeCross.SetColor(0, value);
		}
	}

	public Color kaleidoscopeCrossColor1 {
		set {
			mKaleidoscopeCross.SetColor(1, value);
		}
	}

	public float kaleidoscopeCrossSpeed {
		get { return mKaleidoscopeCross.speed; }
		set {
			mKaleidoscopeCross.SetSpeed(value);
		}
	}

	public float kaleidoscopeCrossEmissionRate {
		set => mKaleidoscopeCross.SetEmissionRate(value);
	}

	public bool kaleidoscopeModeEmbers {
		get { return mKaleidoscopeModeEmbers; }
		set {
			mKaleidoscopeModeEmbers = value;
			// Creation goes through PreloadEmbers, so the instance can also be built ahead of time
			// and enabling later only activates it.
			if (mKaleidoscopeModeEmbers){
				PreloadEmbers();
			}
			if (embers != null) {
				embers.gameObject.SetActive(mKaleidoscopeModeEmbers);
			}
			if (camera == null){
				printe("camera is null");
			}
			if(scnGame.instance.currentLevel.multiroom){
				if (mKaleidoscopeModeEmbers){
					embers.kaleidoCam.targetTexture = camera.targetTexture;
					camera.clearFlags = CameraClearFlags.Depth;
				}else{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}else{
				camera.clearFlags = mKaleidoscopeModeEmbers ? CameraClearFlags.Nothing : CameraClearFlags.SolidColor;
			}
		}
	}

	/// <summary>
	/// Returns at once when the embers instance already exists, so repeated calls create at most
	/// one copy per room.
	/// </summary>
	public void PreloadEmbers(){
		if (embers != null) return;
			embers = Instantiate(kaleidoscopeEmbersPrefab, gm.parentContainer).GetComponent<RDKaleidoscope>();
			embers.transform.LocalMoveX(RoomsXOffset * index);
			embers.room = this;
	}

	public Color kaleidoscopeEmbersColor0 {
		set {
			embers.SetColor(0, value);
		}
	}

	public Color kaleidoscopeEmbersColor1 {
		set {
			embers.SetColor(1, value);
		}
	}

	public float kaleidoscopeEmbersSpeed {
		get { return embers.speed; }
		set {
			embers.SetSpeed(value);
		}
	}

	public float kaleidoscopeEmbersEmissionRate {
		set => embers.SetEmissionRate(value);
	}

	/// <summary>
	/// Each bloom accessor returns the VideoBloom component on the effect's own camera or on the
	/// room camera; emberBloom yields null until the embers exist.
	/// </summary>
	public VideoBloom emberBloom => embers ? embers.kaleidoCam.GetComponent<VideoBloom>() : null;

	public VideoBloom crossBloom => mKaleidoscopeCross?.kaleidoCam.GetComponent<VideoBloom>();

	public VideoBloom bloom => camera.GetComponent<VideoBloom>();

	/// <summary>
	/// Write-only with no backing flag; the voxel object's active state is the only record of the
	/// mode.
	/// </summary>
	public bool rotatingVoxelMode {
		set {
			var toggle = value;
			if(toggle && voxelObj == null) {
				voxelObj = Instantiate(voxelObjPrefab, gm.parentContainer).GetComponent<RDRotatingVoxel>();
				voxelObj.transform.LocalMoveX(RoomsXOffset * index);
				voxelObj.room = this;
			}
			if (voxelObj != null) {
				voxelObj.gameObject.SetActive(toggle);
				// Resetting rotation on disable means the next enable starts from the initial
				// orientation.
				if (!toggle) {
					voxelObj.ResetRotation();
				}
			}
			if(scnGame.instance.currentLevel.multiroom){
				if (toggle){
					voxelObj.kaleidoCam.targetTexture = camera.targetTexture;
					camera.clearFlags = CameraClearFlags.Depth;
				}else{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}else{
				camera.clearFlags = toggle ? CameraClearFlags.Nothing : CameraClearFlags.SolidColor;
			}
		}
	}

	public float rotatingVoxelSpeed {
		get { return voxelObj.speed; }
		set {
			voxelObj.SetSpeed(value);
		}
	}

	public RotatingVoxelMode voxelMode {
		get { return voxelObj.voxelMode; }
		set { voxelObj.SetVoxelMode(value); }
	}

	public bool voxelFallingCubes {
		set => voxelObj.SetCubeMode(value);
	}

	/// <summary>
	/// Unlike the other backdrops, nothing is instantiated here: spaceBackground must already be
	/// assigned, and in multiroom both its main and stars cameras render into the room's texture.
	/// </summary>
	public bool spaceMode {
		get { return mSpaceMode; }
		set {
			mSpaceMode = value;
			if (spaceBackground != null) {
				spaceBackground.gameObject.SetActive(mSpaceMode);
			}
			if(scnGame.instance.currentLevel.multiroom){
				if (mSpaceMode){
					spaceBackground.mainCam.targetTexture = camera.targetTexture;
					spaceBackground.starsCam.targetTexture = camera.targetTexture;
					camera.clearFlags = CameraClearFlags.Depth;
				}else{
					camera.clearFlags = CameraClearFlags.SolidColor;
				}
			}else{
				camera.clearFlags = mSpaceMode ? CameraClearFlags.Nothing : CameraClearFlags.SolidColor;
			}
		}
	}

	public bool wavyRows {
		get { return mWavyRows; }
		set {
			// The elapsed timer restarts only on an off-to-on change, so setting true while
			// already on keeps the wave phase.
			if (value) {
				if (!mWavyRows) {
					wavyRowsTimeElapsed = 0;
				}
			} else {
				// Passing reference -1 makes SetRowContainerY use the amount unchanged, returning
				// the rows to y 0.
				SetRowContainerY(0, -1);
			}
			mWavyRows = value;
		}
	}

	/// <summary>
	/// With reference -1 the y is the amount itself; otherwise it is reference/2 + amount -
	/// Vfx.RDHeight/2, for example reference 100 and amount 10 give 60 - Vfx.RDHeight/2. Only y
	/// changes; x is kept.
	/// </summary>
	public void SetRowContainerY(float amount, float reference = -1) {
		float y = reference / 2 + amount - Vfx.RDHeight / 2;
		if (reference == -1) {
			y = amount;
		}
		rowContainer.localPosition = new Vector2(rowContainer.localPosition.x, y);
	}

	public void SetRowContainerX(float amount) {
		rowContainer.localPosition = new Vector2(amount, rowContainer.localPosition.y);
	}

	public bool showTextAboveBeatboxes {
		set {
			mShowTextAboveBeatboxes = value;
		}
	}
	/// <summary>
	/// Looks up a scene object named CountText once and caches it.
	/// </summary>
	public TextMesh countText {
		get {
			if (mCountText == null) {
				mCountText = GameObject.Find("CountText").GetComponent<TextMesh>();
			}
			return mCountText;
		}
	}
	public void BeatboxPulsed(Vector3 position, int number, string customText = "", float duration = 0.5f) {
		// The same number twice in a row is ignored, and number 7 is skipped while sync text is
		// enabled.
		if (mShowTextAboveBeatboxes && lastNumberPulsed != number) {
			if (number != 7 || !mSyncTextEnabled) {
				// Both running tweens are stopped first so a fast repeat restarts the fade and
				// rise instead of mixing with the previous ones.
				if (textCountTween != null) {
					textCountTween.Kill();
				}
				countText.transform.DOKill();
				float startY = position.y + 35;
				RDUtils.MoveXY(countText.transform, position.x, startY);
				// With no custom text the label comes from CustomTextAboveBeatboxes indexed by
				// number, and a font is picked for that string; custom text always uses the latin
				// flash font.
				countText.text = string.IsNullOrEmpty(customText) ? CustomTextAboveBeatboxes[number]: customText;
				countText.font =  string.IsNullOrEmpty(customText) ? RDString.GetAppropiateFlashFontForString(countText.text) : gc.latinFontPack.flashFont.font;//so pressing button doesnt have this issue of not appropriate glyphs for all
				countText.color = Color.white;
				// The text fades to transparent over duration while it rises 20 units over a fixed
				// 0.5 seconds.
				textCountTween = DOTween.ToAlpha(() => countText.color, c => countText.color = c, 0, duration).SetDelay(0);
				countText.transform.DOMoveY(startY + 20, 0.5f).SetDelay(0);
				lastNumberPulsed = number;
			}
		}
		// The light strip is shown independently of the text settings and needs LoadLightStrip to
		// have run.
		if (mBeatboxWithLightStrip) {
			lightStrip.Show(position.x, number == 7 ? 106 : 24);
		}
	}
	public bool beatboxVerticalStrip {
		get { return mBeatboxWithLightStrip; }
		set {
			mBeatboxWithLightStrip = value;
			if (!value) {
				lightStrip.Hide();
			}
		}
	}

	public void LoadLightStrip() {
		lightStrip = Instantiate(Vfx.lightStripPrefab, gm.parentContainer).GetComponent<RDLightStrip>();
	}

	/// <summary>
	/// Has effect only in two-player mode. The first call just registers the hit callback; later
	/// calls enable or disable it and hide the text when disabling.
	/// </summary>
	public bool enableSyncText {
		set {
			if (!GC.twoPlayerMode) return;
			var syncText = game.syncText;
			if (syncTextEOH == null) {
				syncTextEOH = scrExecuteOnHit.Add(() => {
					// Each hit sets the shared window to 0.05; a hit that finds it still above
					// zero counts as in sync, shows the text and calls OnMistakeOrHeal with -0.3.
					if (game.syncHitRemainingTime > 0) {
						float avgX = 0;
						float maxY = 0;
						float count = 0;
						// The text is placed at the average x of all rows' hitstrip centres and 35
						// units above the highest one.
						foreach (var r in game.rows) {
							if (r.ent != null) {
								var ent = r.ent;
								count++;
								avgX += ent.hitstripCenter.position.x;
								maxY = Mathf.Max(ent.hitstripCenter.position.y, maxY);
							}
						}
						avgX /= count;

						Vector3 syncFxPos = new Vector3(avgX, maxY + 35, 0);
						syncText.gameObject.SetActive(true);
						syncText.transform.MoveXY(syncFxPos.x, syncFxPos.y);
						syncText.transform.DOMoveY(syncFxPos.y + 20, 0.5f).SetDelay(0);
						syncText.color = RXUtils.HexToColor("31DD10");
						syncTextTween?.Kill();
						syncTextTween = DOTween.ToAlpha(() => syncText.color, c => syncText.color = c, 0, 0.5f).SetDelay(0);
						game.OnMistakeOrHeal(0, -0.3f);
					}
					game.syncHitRemainingTime = 0.05f;
				});
			} else {
				syncTextEOH.enabled = value;
				if (!value) {
					syncText.gameObject.SetActive(false);
				}
			}
			mSyncTextEnabled = value;
		}
	}

	public bool colorfulShockwaves {
		get { return _inverseShockwave; }
		set {
			// Turning off switches off the camera hue shift, stops the expanding tween and hides
			// the object, but keeps it for reuse.
			if (!value) {
				if (inverseShockwaveGO != null) {
					camera.GetComponent<RDHueShift>().enabled = false;
					inverseShockwaveGO.transform.DOKill();
					inverseShockwaveGO.SetActive(false);
				}
			} else {
				// The prefab is loaded from Resources and instantiated only once; later enables
				// reuse that object.
				if (inverseShockwavePrefab == null) {
					inverseShockwavePrefab = Resources.Load<GameObject>("Levels/RDInverseShockwave");
					inverseShockwaveGO = Instantiate(inverseShockwavePrefab, gm.parentContainer);
				}
			}
			_inverseShockwave = value;
		}
	}

	public void MakeShockwave(Vector3 position, RowEntity rowEnt = null) {
		// Nothing happens at all, including the colorful wave, when hi-res shockwaves are off.
		if (!Vfx.hiResShockwaves) return;
		// With a row entity the wave is placed 10 units closer than the heart on z; otherwise the
		// given z is kept.
		Vector3 p = new Vector3(position.x, position.y, rowEnt != null ? rowEnt.heart.transform.position.z + -10 : position.z);
		// Uses the first pooled heatwave that has finished; if none is free, no heat wave is shown
		// for this call.
		foreach (var shockwave in mShockwaves) {
			var ent = shockwave.GetComponent<DetonatorHeatwave>();
			if (ent.dead) {
				shockwave.transform.localScale = new Vector3(3f, 3f, 3f);
				shockwave.transform.position = p;
				ent.durationMultiplier = game.currentLevel.shockwaveDurationMultiplier;
				ent.distortionMultiplier = game.currentLevel.shockwaveDistortionMultiplier;
				ent.sizeMultiplier = game.currentLevel.shockwaveSizeMultiplier;
				shockwave.GetComponent<DetonatorHeatwave>().Explode();
				break;
			}
		}
		if (colorfulShockwaves) {
			inverseShockwaveGO.transform.DOKill();
			inverseShockwaveGO.SetActive(true);
			var material = inverseShockwaveGO.GetComponent<Renderer>().material;
			float hue = material.GetFloat("_Hue");
			hue = 0.28f;
			material.SetFloat("_Hue", hue);
			var tr = inverseShockwaveGO.transform;
			tr.position = p;
			tr.localScale = Vector3.one * 0.001f;
			// Grows from 0.001 to 800 scale linearly in one second, then hides and adds 0.28 to
			// the camera hue, so each colorful shockwave shifts the room hue further.
			tr.DOScale(Vector3.one * 800, 1f).SetEase(Ease.Linear).OnComplete(() => {
				inverseShockwaveGO.SetActive(false);
				var hs = camera.GetComponent<RDHueShift>();
				hs.enabled = true;
				hs.Hue += 0.28f;
			});
		}
	}

	/// <summary>
	/// Background and foreground layers are both cloned from game.customBackground on first
	/// request, parented to the background camera container at local z 10 and left inactive for the
	/// caller to show; only the background applies the stored depth.
	/// </summary>
	public RDTiledBackground GetTextureLayer(RDSortingLayer sortingLayer) {
        GameObject bg = null;
		if (sortingLayer==RDSortingLayer.Background) {
        if (customBackground == null) {
            customBackground = Instantiate(game.customBackground);
            customBackground.transform.SetParent(backgroundContainerCamera);
            customBackground.transform.localPosition = Vector3.zero.WithZ(10);
            customBackground.gameObject.SetActive(false);
            customBackground.transform.SetParent(backgroundContainerCamera);
            SetCustomBackgroundDepth(customBackgroundDepth);
        }

        bg = customBackground;
		}
		if (sortingLayer==RDSortingLayer.Foreground) {
			if (customForeground == null) {
				customForeground = Instantiate(game.customBackground);
				customForeground.transform.SetParent(backgroundContainerCamera);
				customForeground.transform.localPosition = Vector3.zero.WithZ(10);
				customForeground.gameObject.SetActive(false);
				customForeground.transform.SetParent(backgroundContainerCamera);
			}

			bg = customForeground;
		}
        return bg.GetComponent<RDTiledBackground>();
    }

	/// <summary>
	/// Does nothing for a layer that was never created.
	/// </summary>
	public void HideTextureLayer(RDSortingLayer sortingLayer) {
		if (sortingLayer==RDSortingLayer.Background) {
			customBackground?.SetActive(false);
			return;
		} 
		if (sortingLayer==RDSortingLayer.Foreground) {
			customForeground?.SetActive(false);
		}
	}

	/// <summary>
	/// The ease is parsed by name with Enum.TryParse and the colour from a hex string; colorA
	/// chooses which of the two kaleidoscope colours tweens over the given beats.
	/// </summary>
	public void EditKaleidoscopeColor(bool colorA, string colHex, float durationInBeats, string easeString) {
		Ease ease = Ease.Linear;
		System.Enum.TryParse(easeString, out ease);
		Color col = RXUtils.HexToColor(colHex);
		if (colorA) {
			kaleidoscope.SetColorA(col, durationInBeats, ease);
		} else {
			kaleidoscope.SetColorB(col, durationInBeats, ease);
		}
	}

}
