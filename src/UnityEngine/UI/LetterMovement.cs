using System;

namespace UnityEngine.UI
{
	public class LetterMovement : MonoBehaviour
	{
		public void UpdateGraphic()
		{
			throw new NotImplementedException("gap");
		}
	}
}
