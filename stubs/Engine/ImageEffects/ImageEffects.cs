// Stand-in for the Standard Assets image effects (BlurOptimized, ColorCorrectionCurves, Grayscale) and Kino.Mirror: components that keep their settings; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}

	public class ColorCorrectionCurves : MonoBehaviour
	{
	}

	public class Grayscale : MonoBehaviour
	{
	}
}

namespace Kino
{
	public class Mirror : MonoBehaviour
	{
		public int _repeat;
		public float _offset;
		public float _roll;
		public bool _symmetry;
	}
}
