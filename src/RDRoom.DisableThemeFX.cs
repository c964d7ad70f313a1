/*
 * Turns off one theme effect in a room by undoing what that effect switched on. Depending on the
 * effect, it clears a room flag, hides an overlay, deactivates particle or prop objects, or
 * disables an image-effect component on the room's camera. Two camera components are shared by
 * several effects: the VHS filter and the brightness/contrast/saturation filter. Their cases reset
 * only their own settings and switch the component off only once no sibling effect still needs it.
 * Calls through Vfx pass the room index so only this room's screen changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public partial class RDRoom : RDBase
{
	/// <summary>
	/// Effects with no case fall through the switch and change nothing.
	/// </summary>
	public void DisableThemeFX(RDThemeFX fx)
	{
		switch (fx)
		{
		case RDThemeFX.WavyRows:
			this.wavyRows = false;
			break;
		case RDThemeFX.Vignette:
			this.SetVignette(false);
			break;
		case RDThemeFX.Tile2:
		case RDThemeFX.Tile3:
		case RDThemeFX.Tile4:
		case RDThemeFX.TileN:
			// Tiling is undone by setting the tile count back to 1 by 1, a single untiled screen,
			// for this room only.
			RDBase.Vfx.SetTileScreen(new Vector2(1f, 1f), this.index);
			break;
		case RDThemeFX.LightStripVert:
			this.beatboxVerticalStrip = false;
			break;
		case RDThemeFX.ScreenScroll:
		case RDThemeFX.ScreenScrollX:
			// These two variants switch off the whole VHS filter at once, unlike the cases below
			// that share the component.
			RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(this.camera).enabled = false;
			break;
		case RDThemeFX.ScreenScrollSansVHS:
		case RDThemeFX.ScreenScrollXSansVHS:
		case RDThemeFX.CustomScreenScroll:
		{
			// The scroll-only variants share the VHS component with the VHS effect. They zero both
			// scroll calibration values and disable the component only if VHSEffectDisabled is
			// already 1, meaning the VHS look is also off.
			CameraFilterPack_TV_VHS orAddComponent = RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(this.camera);
			orAddComponent.Calibrage = 0f;
			orAddComponent.CalibrageX = 0f;
			if (orAddComponent.VHSEffectDisabled == 1f)
			{
				orAddComponent.enabled = false;
			}
			break;
		}
		case RDThemeFX.VHS:
		{
			CameraFilterPack_TV_VHS orAddComponent = RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(this.camera);
			// This mirrors the case above: it marks the VHS look as off but keeps the component
			// running while either calibration value is non-zero. For example, CalibrageX at 0.5
			// keeps a custom scroll alive.
			orAddComponent.VHSEffectDisabled = 1f;
			if (orAddComponent.Calibrage == 0f && orAddComponent.CalibrageX == 0f)
			{
				orAddComponent.enabled = false;
			}
			break;
		}
		case RDThemeFX.ColourfulShockwaves:
			this.colorfulShockwaves = false;
			break;
		case RDThemeFX.VignetteFlicker:
			this.SetVignette(false);
			// Flicker is turned off as two parts: the static vignette and the flicker driver.
			this.fxVignetteFlicker.isActive = false;
			break;
		case RDThemeFX.BassDropOnHit:
			// The bass-drop object may be null here, so it is deactivated only when present.
			if (this.fxBassDrop != null)
			{
				this.fxBassDrop.isActive = false;
			}
			break;
		case RDThemeFX.ShakeOnHeartBeat:
			this.fxShakeOnHB.isActive = false;
			break;
		case RDThemeFX.ShakeOnHit:
			this.fxShakeOnHit.isActive = false;
			break;
		case RDThemeFX.SilhouettesOnHBeat:
			this.fxSilhouetteChangeOnHB.isActive = false;
			break;
		case RDThemeFX.CutsceneMode:
			// Cutscene mode is left by switching to hand mode, but only once the game has started;
			// before that the game state is not touched.
			if (this.game.started)
			{
				this.game.SetGameState(GameState.Handmode, 0f);
			}
			break;
		case RDThemeFX.Blackout:
			RDBase.Vfx.BlackScreenOff(this.index);
			break;
		case RDThemeFX.Noise:
			this.fxNoise.visible = false;
			break;
		case RDThemeFX.GlitchObstruction:
			this.fxGlitch.visible = false;
			break;
		case RDThemeFX.Rain:
			RDUtils.GetOrAddComponent<CameraFilterPack_Atmosphere_Rain_Pro>(this.camera).enabled = false;
			break;
		case RDThemeFX.Matrix:
			// Both matrix background tables must be hidden, or the alternate set stays on screen.
			foreach (Background background in this.tblMatrix)
			{
				background.visible = false;
			}
			foreach (Background background in this.tblMatrixAlt)
			{
				background.visible = false;
			}
			break;
		case RDThemeFX.MiawMiaw:
			this.game.nurseCount = false;
			break;
		case RDThemeFX.Confetti:
			this.confetti.gameObject.SetActive(false);
			break;
		case RDThemeFX.ConfettiBurst:
			this.confettiBurstL.gameObject.SetActive(false);
			this.confettiBurstR.gameObject.SetActive(false);
			break;
		case RDThemeFX.FallingPetals:
		case RDThemeFX.FallingPetalsInstant:
			this.petals1.gameObject.SetActive(false);
			this.petals2.gameObject.SetActive(false);
			this.petals3.gameObject.SetActive(false);
			break;
		case RDThemeFX.FallingPetalsSnow:
			this.petalsSnow1.gameObject.SetActive(false);
			this.petalsSnow2.gameObject.SetActive(false);
			this.petalsSnow3.gameObject.SetActive(false);
			break;
		case RDThemeFX.FallingLeaves:
			this.leaves1.gameObject.SetActive(false);
			this.leaves2.gameObject.SetActive(false);
			this.leaves3.gameObject.SetActive(false);
			break;
		case RDThemeFX.Snow:
			this.snowParticles.gameObject.SetActive(false);
			break;
		case RDThemeFX.Bloom:
		case RDThemeFX.OrangeBloom:
		case RDThemeFX.BlueBloom:
			this.camera.GetComponent<VideoBloom>().enabled = false;
			break;
		case RDThemeFX.HallOfMirrors:
			// The camera goes back to a solid-colour clear only when the current theme is none of
			// those listed; for the listed themes the clear flags are left as they are.
			if (this.currentTheme != RDTheme.Kaleidoscope && this.currentTheme != RDTheme.Matrix && this.currentTheme != RDTheme.CrossesStraight && this.currentTheme != RDTheme.CrossesFalling && this.currentTheme != RDTheme.HallOfMirrors && this.currentTheme != RDTheme.FloatingHeart && this.currentTheme != RDTheme.FloatingHeartWithCubes && this.currentTheme != RDTheme.FloatingHeartBroken && this.currentTheme != RDTheme.FloatingHeartBrokenWithCubes && this.currentTheme != RDTheme.ZenGarden && this.currentTheme != RDTheme.Space && this.currentTheme != RDTheme.CubesFalling && this.currentTheme != RDTheme.CubesFallingNiceBlue)
			{
				this.camera.clearFlags = CameraClearFlags.SolidColor;
			}
			break;
		case RDThemeFX.BlackAndWhite:
			// This case and the bloom, sepia and JPEG cases use GetComponent, so the camera is
			// expected to already carry that component.
			this.camera.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = false;
			break;
		case RDThemeFX.Sepia:
			this.camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = false;
			break;
		case RDThemeFX.JPEG:
			this.camera.GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = false;
			break;
		case RDThemeFX.NumbersAbovePulses:
			this.showTextAboveBeatboxes = false;
			break;
		case RDThemeFX.Mosaic:
			RDUtils.GetOrAddComponent<CameraFilterPack_Glitch_Mozaic>(this.camera).enabled = false;
			break;
		case RDThemeFX.ScreenWaves:
			RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_Wave_Horizontal>(this.camera).enabled = false;
			break;
		case RDThemeFX.Funk:
			RDUtils.GetOrAddComponent<CameraFilterPack_FX_Funk>(this.camera).enabled = false;
			break;
		case RDThemeFX.Grain:
			RDUtils.GetOrAddComponent<CameraFilterPack_Film_Grain>(this.camera).enabled = false;
			break;
		case RDThemeFX.Blizzard:
			RDUtils.GetOrAddComponent<CameraFilterPack_Blizzard>(this.camera).enabled = false;
			break;
		case RDThemeFX.Drawing:
			RDUtils.GetOrAddComponent<CameraFilterPack_Drawing_Paper>(this.camera).enabled = false;
			break;
		case RDThemeFX.Aberration:
			RDUtils.GetOrAddComponent<ChromaAberrationDupe>(this.camera).enabled = false;
			break;
		case RDThemeFX.HueShift:
			RDUtils.GetOrAddComponent<RDHueShiftDupe>(this.camera).enabled = false;
			break;
		case RDThemeFX.Blur:
			RDUtils.GetOrAddComponent<BlurOptimized>(this.camera).enabled = false;
			break;
		case RDThemeFX.RadialBlur:
			RDUtils.GetOrAddComponent<RadialBlurDupe>(this.camera).enabled = false;
			break;
		case RDThemeFX.Dots:
			RDUtils.GetOrAddComponent<CameraFilterPack_FX_Dot_Circle>(this.camera).enabled = false;
			break;
		case RDThemeFX.Brightness:
			// Brightness, contrast and saturation share one filter. Each case resets its own value
			// to the neutral 1 and clears its own flag before calling the helper, because the
			// helper reads those flags.
			RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(this.camera).Brightness = 1f;
			this.usingBrightness = false;
			this.TryDisableBrightnessContrastSaturation();
			break;
		case RDThemeFX.Contrast:
			RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(this.camera).Contrast = 1f;
			this.usingContrast = false;
			this.TryDisableBrightnessContrastSaturation();
			break;
		case RDThemeFX.Saturation:
			RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(this.camera).Saturation = 1f;
			this.usingSaturation = false;
			this.TryDisableBrightnessContrastSaturation();
			break;
		case RDThemeFX.Diamonds:
			this.diamondParticles.gameObject.SetActive(false);
			break;
		case RDThemeFX.Tutorial:
			this.ptTutorialNotes.visible = false;
			break;
		case RDThemeFX.Balloons:
			this.sparklineBalloons.gameObject.SetActive(false);
			// The balloon object is deactivated and its contents cleared.
			this.sparklineBalloons.Clear();
			break;
		case RDThemeFX.Fisheye:
			RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_FishEye>(this.camera).enabled = false;
			break;
		case RDThemeFX.GlassShatter:
			this.glass.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Disables the shared colour filter only when none of the three usage flags is set. For
	/// example, if Brightness is turned off while usingContrast is still true, the component stays
	/// enabled, with brightness already reset to 1.
	/// </summary>
	private void TryDisableBrightnessContrastSaturation()
	{
		if (!this.usingBrightness && !this.usingContrast && !this.usingSaturation)
		{
			RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(this.camera).enabled = false;
		}
	}
}
