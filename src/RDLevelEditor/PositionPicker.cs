using UnityEngine;

namespace RDLevelEditor
{
	public class PositionPicker : MonoBehaviour
	{
		public Float2 percent;
	}
}
