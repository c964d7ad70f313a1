using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class ColorPicker : MonoBehaviour
	{
		public ColorOrPalette colorOrPalette;
		public bool storesAlpha;
		public Action<ColorOrPalette> onEndEdit;
	}
}
