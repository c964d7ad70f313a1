using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ExpPositionPicker : MonoBehaviour
	{
		public GameObject crosshair;
		public GameObject units;
		public InputField x;
		public InputField y;
		public FloatExpression2 percent;
		public bool PlayOnEndEdit;
	}
}
