using System;
using DG.Tweening;
using UnityEngine;

public partial class RDRoom
{
	public void AddThemeFX(RDThemeFX fx, float floatX = -999f, float floatY = -999f, float effectIntensity = -999f, float duration = -999f, Ease ease = Ease.Linear, Color color = default)
	{
		switch (fx)
		{
		case RDThemeFX.DisableAll:
			foreach (RDThemeFX each in Enum.GetValues(typeof(RDThemeFX)))
			{
				DisableThemeFX(each);
			}
			break;
		case RDThemeFX.Sepia:
			camera.GetComponent<CameraFilterPack_Color_Sepia>().enabled = true;
			break;
		case RDThemeFX.JPEG:
			camera.GetComponent<CameraFilterPack_TV_CompressionFX>().enabled = true;
			break;
		case RDThemeFX.VHS:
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
		default:
			throw new NotImplementedException("gap");
		}
	}

	public void SetBackgroundAlphaGlobally(float alpha)
	{
		throw new NotImplementedException("gap");
	}
}
