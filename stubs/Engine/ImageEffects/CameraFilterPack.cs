// Stand-in for the CameraFilterPack_* camera effects: components that keep their settings; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Atmosphere_Rain_Pro : MonoBehaviour
{
}

public class CameraFilterPack_Blizzard : MonoBehaviour
{
}

public class CameraFilterPack_Color_Invert : MonoBehaviour
{
}

public class CameraFilterPack_Color_Sepia : MonoBehaviour
{
}

public class CameraFilterPack_Distortion_Wave_Horizontal : MonoBehaviour
{
}

public class CameraFilterPack_Drawing_Paper : MonoBehaviour
{
}

public class CameraFilterPack_Film_Grain : MonoBehaviour
{
}

public class CameraFilterPack_FX_Dot_Circle : MonoBehaviour
{
}

public class CameraFilterPack_FX_Funk : MonoBehaviour
{
}

public class CameraFilterPack_Glitch_Mozaic : MonoBehaviour
{
}

public class CameraFilterPack_TV_CompressionFX : MonoBehaviour
{
}

/// <summary>
/// These fields keep what is set on them but feed nothing; in the real pack, settings like these
/// drive the component's shader as it renders the camera image.
/// </summary>
public class CameraFilterPack_Blur_Radial_Fast : MonoBehaviour
{
	public float Intensity = 0.05f;
}

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
	public float Brightness = 1f;
	public float Contrast = 1f;
	public float Saturation = 1f;
}

public class CameraFilterPack_Color_Chromatic_Aberration : MonoBehaviour
{
	public float Offset;
}

public class CameraFilterPack_Distortion_FishEye : MonoBehaviour
{
	public float Distortion = 0.5f;
	public float ChangeDistortion = 0.5f;
}

public class CameraFilterPack_FlipScreen : MonoBehaviour
{
	public bool flipX;
	public bool flipY;

	public void UpdateState()
	{
		enabled = flipX || flipY;
	}
}

public class CameraFilterPack_FX_8bits : MonoBehaviour
{
	public static float ChangeBrightness;
	public float Brightness;
}

public class CameraFilterPack_TV_VHS : MonoBehaviour
{
	public float Calibrage;
	public float CalibrageX;
	public float VHSEffectDisabled;
}
