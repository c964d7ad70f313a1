/*
 * Turns on one theme effect for this room, chosen by the RDThemeFX value. Most cases enable a
 * filter component on the room camera, set a room field or flag that other code reads, activate
 * particle objects, or call Vfx with this room's index so that only this room changes. The
 * optional float arguments default to -999, which WavyRows treats as not given; duration and ease
 * are read only there. SetBackgroundAlphaGlobally sets the alpha of every background in every
 * theme list at once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class RDRoom
{
	/// <summary>
	/// Calling again with the same fx reuses the filter already on the camera rather than adding a
	/// second one.
	/// </summary>
	public void AddThemeFX(RDThemeFX fx, float floatX = -999f, float floatY = -999f, float effectIntensity = -999f, float duration = -999f, Ease ease = Ease.Linear, Color color = default)
	{
		switch (fx)
		{
		case RDThemeFX.DisableAll:
			// Each RDThemeFX value, DisableAll included, is passed to DisableThemeFX.
			foreach (RDThemeFX each in Enum.GetValues(typeof(RDThemeFX)))
			{
				DisableThemeFX(each);
			}
			break;
		case RDThemeFX.Sepia:
			// Sepia, JPEG, Bloom and BlackAndWhite use GetComponent rather than GetOrAddComponent,
			// so the camera must already carry that filter or setting enabled throws.
			camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = true;
			break;
		case RDThemeFX.JPEG:
			camera.GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = true;
			break;
		case RDThemeFX.VHS:
			// VHS and all the screen-scroll cases share this one component, so VHS sets
			// VHSEffectDisabled back to 0 in case a Sans-VHS or custom scroll set it to 1.
			CameraFilterPack_TV_VHS vhs = RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(camera);
			vhs.VHSEffectDisabled = 0f;
			vhs.enabled = true;
			break;
		case RDThemeFX.Bloom:
			camera.GetComponent<VideoBloom>().enabled = true;
			break;
		case RDThemeFX.Tile2:
		case RDThemeFX.Tile3:
		case RDThemeFX.Tile4:
			// Relies on Tile2, Tile3 and Tile4 being consecutive enum values: Tile3 gives 1 + 2 =
			// 3, a 3 by 3 tiling.
			float tiles = fx - RDThemeFX.Tile2 + 2;
			Vfx.SetTileScreen(new Vector2(tiles, tiles), index);
			break;
		case RDThemeFX.Vignette:
			SetVignette(true);
			break;
		case RDThemeFX.Blackout:
			Vfx.BlackScreenOn(index);
			break;
		case RDThemeFX.Mosaic:
			RDUtils.GetOrAddComponent<CameraFilterPack_Glitch_Mozaic>(camera).enabled = true;
			break;
		case RDThemeFX.ScreenWaves:
			RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_Wave_Horizontal>(camera).enabled = true;
			break;
		case RDThemeFX.Funk:
			RDUtils.GetOrAddComponent<CameraFilterPack_FX_Funk>(camera).enabled = true;
			break;
		case RDThemeFX.Grain:
			RDUtils.GetOrAddComponent<CameraFilterPack_Film_Grain>(camera).enabled = true;
			break;
		case RDThemeFX.Drawing:
			RDUtils.GetOrAddComponent<CameraFilterPack_Drawing_Paper>(camera).enabled = true;
			break;
		case RDThemeFX.Dots:
			RDUtils.GetOrAddComponent<CameraFilterPack_FX_Dot_Circle>(camera).enabled = true;
			break;
		case RDThemeFX.Aberration:
			RDUtils.GetOrAddComponent<ChromaAberrationDupe>(camera).enabled = true;
			break;
		case RDThemeFX.HueShift:
			RDUtils.GetOrAddComponent<RDHueShiftDupe>(camera).enabled = true;
			break;
		case RDThemeFX.Blur:
			RDUtils.GetOrAddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>(camera).enabled = true;
			break;
		case RDThemeFX.RadialBlur:
			RDUtils.GetOrAddComponent<RadialBlurDupe>(camera).enabled = true;
			break;
		case RDThemeFX.TileN:
			// Passes floatX and floatY straight through as the tile vector.
			Vfx.SetTileScreen(new Vector2(floatX, floatY), index);
			break;
		case RDThemeFX.WavyRows:
			// The flag is set even when floatX is -999, leaving the current multipliers as they
			// are.
			wavyRows = true;
			// A floatX of -999 means not supplied. When supplied, frequency tweens to floatX and
			// amplitude to effectIntensity; Mathf.Max turns the default duration of -999 into 0,
			// an instant tween.
			if (floatX != -999f)
			{
				DOTween.To(() => customWavyRowsFrequencyMult, x => customWavyRowsFrequencyMult = x, floatX, Mathf.Max(duration, 0f)).SetEase(ease);
				DOTween.To(() => customWavyRowsAmplitudeMult, x => customWavyRowsAmplitudeMult = x, effectIntensity, Mathf.Max(duration, 0f)).SetEase(ease);
			}
			break;
		case RDThemeFX.LightStripVert:
			beatboxVerticalStrip = true;
			break;
		case RDThemeFX.ScreenScroll:
		case RDThemeFX.ScreenScrollX:
		case RDThemeFX.ScreenScrollSansVHS:
		case RDThemeFX.ScreenScrollXSansVHS:
		case RDThemeFX.CustomScreenScroll:
		{
			CameraFilterPack_TV_VHS scroll = RDUtils.GetOrAddComponent<CameraFilterPack_TV_VHS>(camera);
			scroll.enabled = true;
			// Only ScreenScroll and ScreenScrollX leave VHSEffectDisabled as it is; the Sans-VHS
			// and custom variants set it to 1.
			if (fx != RDThemeFX.ScreenScroll && fx != RDThemeFX.ScreenScrollX)
			{
				scroll.VHSEffectDisabled = 1f;
			}
			bool horizontal = fx == RDThemeFX.ScreenScrollX || fx == RDThemeFX.ScreenScrollXSansVHS;
			// Calibrage and CalibrageX per variant: vertical variants get 1 and 0, X variants 0
			// and 1, and the custom variant floatY and floatX divided by 10, so floatX 5 gives
			// CalibrageX 0.5.
			scroll.Calibrage = fx == RDThemeFX.CustomScreenScroll ? floatY / 10f : horizontal ? 0f : 1f;
			scroll.CalibrageX = fx == RDThemeFX.CustomScreenScroll ? floatX / 10f : horizontal ? 1f : 0f;
			break;
		}
		case RDThemeFX.ColourfulShockwaves:
			colorfulShockwaves = true;
			break;
		case RDThemeFX.VignetteFlicker:
			// Flicker is set along with the vignette itself, so both are on together.
			SetVignette(true);
			fxVignetteFlicker.isActive = true;
			break;
		case RDThemeFX.BassDropOnHit:
			fxBassDrop.isActive = true;
			break;
		case RDThemeFX.ShakeOnHeartBeat:
			fxShakeOnHB.isActive = true;
			break;
		case RDThemeFX.ShakeOnHit:
			fxShakeOnHit.isActive = true;
			break;
		case RDThemeFX.SilhouettesOnHBeat:
			fxSilhouetteChangeOnHB.isActive = true;
			break;
		case RDThemeFX.CutsceneMode:
			game.SetGameState(GameState.CutsceneSkippable, 0f);
			break;
		case RDThemeFX.Noise:
			fxNoise.visible = true;
			break;
		case RDThemeFX.GlitchObstruction:
			fxGlitch.visible = true;
			break;
		case RDThemeFX.Rain:
			RDUtils.GetOrAddComponent<CameraFilterPack_Atmosphere_Rain_Pro>(camera).enabled = true;
			break;
		case RDThemeFX.Blizzard:
			RDUtils.GetOrAddComponent<CameraFilterPack_Blizzard>(camera).enabled = true;
			break;
		case RDThemeFX.Matrix:
			foreach (Background background in tblMatrix)
			{
				background.visible = true;
			}
			break;
		case RDThemeFX.MiawMiaw:
			game.nurseCount = true;
			break;
		case RDThemeFX.Confetti:
			confetti.gameObject.SetActive(true);
			break;
		case RDThemeFX.ConfettiBurst:
			confettiBurstL.gameObject.SetActive(true);
			confettiBurstR.gameObject.SetActive(true);
			break;
		case RDThemeFX.FallingPetals:
		// The instant variant activates the same three emitters as FallingPetals.
		case RDThemeFX.FallingPetalsInstant:
			petals1.gameObject.SetActive(true);
			petals2.gameObject.SetActive(true);
			petals3.gameObject.SetActive(true);
			break;
		case RDThemeFX.FallingPetalsSnow:
			petalsSnow1.gameObject.SetActive(true);
			petalsSnow2.gameObject.SetActive(true);
			petalsSnow3.gameObject.SetActive(true);
			break;
		case RDThemeFX.FallingLeaves:
			leaves1.gameObject.SetActive(true);
			leaves2.gameObject.SetActive(true);
			leaves3.gameObject.SetActive(true);
			break;
		case RDThemeFX.Snow:
			snowParticles.gameObject.SetActive(true);
			break;
		case RDThemeFX.Diamonds:
			diamondParticles.gameObject.SetActive(true);
			break;
		case RDThemeFX.Tutorial:
			ptTutorialNotes.visible = true;
			break;
		case RDThemeFX.Balloons:
			sparklineBalloons.gameObject.SetActive(true);
			break;
		case RDThemeFX.GlassShatter:
			glass.gameObject.SetActive(true);
			break;
		case RDThemeFX.OrangeBloom:
		case RDThemeFX.BlueBloom:
			// Both colours share camBloom, so the later call sets the tint.
			camBloom.enabled = true;
			camBloom.Tint = fx == RDThemeFX.OrangeBloom ? new Color(1f, 0.5f, 0f) : new Color(0f, 0.5f, 1f);
			break;
		case RDThemeFX.HallOfMirrors:
			// Clearing only depth leaves the previous frame's image under each new frame, so
			// moving content leaves copies behind.
			camera.clearFlags = CameraClearFlags.Depth;
			break;
		case RDThemeFX.BlackAndWhite:
			camera.GetComponent<UnityStandardAssets.ImageEffects.Grayscale>().enabled = true;
			break;
		case RDThemeFX.NumbersAbovePulses:
			showTextAboveBeatboxes = true;
			break;
		case RDThemeFX.Fisheye:
			RDUtils.GetOrAddComponent<CameraFilterPack_Distortion_FishEye>(camera).enabled = true;
			break;
		case RDThemeFX.Brightness:
		case RDThemeFX.Contrast:
		case RDThemeFX.Saturation:
		{
			// One filter serves all three; each call sets only its own property, and the using
			// flags record which properties this room has set.
			CameraFilterPack_Color_BrightContrastSaturation filter = RDUtils.GetOrAddComponent<CameraFilterPack_Color_BrightContrastSaturation>(camera);
			filter.enabled = true;
			if (fx == RDThemeFX.Brightness)
			{
				filter.Brightness = effectIntensity;
				usingBrightness = true;
			}
			else if (fx == RDThemeFX.Contrast)
			{
				filter.Contrast = effectIntensity;
				usingContrast = true;
			}
			else
			{
				filter.Saturation = effectIntensity;
				usingSaturation = true;
			}
			break;
		}
		case RDThemeFX.RowGlowWhite:
			// The row cases pass this room's index to Vfx with a sprite mode and colour.
			Vfx.SetSpriteMode(SpriteMode.Glow, Color.white, index);
			break;
		case RDThemeFX.RowOutline:
			Vfx.SetSpriteMode(SpriteMode.Outline, Color.black, index);
			break;
		case RDThemeFX.RowShadow:
			// RowShadow is a glow in black at alpha 0.2.
			Vfx.SetSpriteMode(SpriteMode.Glow, Color.black.WithAlpha(0.2f), index);
			break;
		case RDThemeFX.RowAllWhite:
			Vfx.SetSpriteMode(SpriteMode.Silhouette, Color.white, index);
			break;
		case RDThemeFX.RowSilhouetteGlow:
			Vfx.SetSpriteMode(SpriteMode.Silhouette, Color.black, index);
			break;
		case RDThemeFX.RowPlain:
			Vfx.SetSpriteMode(SpriteMode.None, Color.white, index);
			break;
		}
	}

	/// <summary>
	/// Sets alpha at once, without the coroutine fade, on every background of every theme list.
	/// </summary>
	public void SetBackgroundAlphaGlobally(float alpha)
	{
		foreach (List<Background> backgrounds in themeBackgroundsList)
		{
			foreach (Background background in backgrounds)
			{
				background.SetAlphaWithoutCoroutine(alpha);
			}
		}
	}
}
