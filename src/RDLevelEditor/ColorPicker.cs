using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// Shows a colour as its level-file text (hex digits, or "pal" and a palette index); typed text that is neither
	/// leaves the colour as it was.
	/// </summary>
	public class ColorPicker : MonoBehaviour
	{
		public InputField hex;
		public bool storesAlpha;
		public Action<ColorOrPalette> onEndEdit;
		ColorOrPalette _colorOrPalette;

		public ColorOrPalette colorOrPalette
		{
			get => _colorOrPalette;
			set
			{
				_colorOrPalette = value;
				hex.text = value.ToString();
			}
		}

		void Awake()
		{
			hex.onEndEdit.AddListener(text =>
			{
				if (!Regex.IsMatch(text, "^(pal[0-9]+|#?[0-9a-fA-F]{6}([0-9a-fA-F]{2})?)$"))
				{
					hex.text = _colorOrPalette.ToString();
					return;
				}
				ColorOrPalette color = ColorOrPalette.FromString(text);
				if (!storesAlpha)
				{
					color.alpha = null;
					color.color.a = 1f;
				}
				colorOrPalette = color;
				onEndEdit?.Invoke(color);
			});
		}
	}
}
