using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// An x and a y field, each a number or an expression; an empty field is an unused coordinate.
	/// </summary>
	public class ExpPositionPicker : MonoBehaviour
	{
		public GameObject crosshair;
		public GameObject units;
		public InputField x;
		public InputField y;
		public bool PlayOnEndEdit;

		public FloatExpression2 percent
		{
			get => new FloatExpression2 { x = new FloatExpression { exp = x.text.Trim() }, y = new FloatExpression { exp = y.text.Trim() } };
			set
			{
				x.text = value.x.exp ?? "";
				y.text = value.y.exp ?? "";
			}
		}
	}
}
