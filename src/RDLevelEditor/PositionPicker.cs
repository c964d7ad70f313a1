using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// An x and a y field; an empty field is an unused coordinate, one that is not a number keeps what it had.
	/// </summary>
	public class PositionPicker : MonoBehaviour
	{
		public InputField x;
		public InputField y;
		public Action onEndEdit;
		Float2 _percent;

		public Float2 percent
		{
			get
			{
				Read(x.text, ref _percent.x, ref _percent.xUsed);
				Read(y.text, ref _percent.y, ref _percent.yUsed);
				return _percent;
			}
			set
			{
				_percent = value;
				x.text = value.xUsed ? value.x.ToString(CultureInfo.InvariantCulture) : "";
				y.text = value.yUsed ? value.y.ToString(CultureInfo.InvariantCulture) : "";
			}
		}

		static void Read(string text, ref float value, ref bool used)
		{
			if (text.Trim() == "")
				used = false;
			else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float typed))
			{
				value = typed;
				used = true;
			}
		}

		void Awake()
		{
			x.onEndEdit.AddListener(_ => onEndEdit?.Invoke());
			y.onEndEdit.AddListener(_ => onEndEdit?.Invoke());
		}
	}
}
