/*
 * An empty MonoBehaviour that AddThemeFX enables on the camera for RadialBlur.
 */
using UnityEngine;

public class RadialBlurDupe : MonoBehaviour
{
}
