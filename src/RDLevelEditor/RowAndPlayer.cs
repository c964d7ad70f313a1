using System;
using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class RowAndPlayer : MonoBehaviour
	{
		public Text text;
		public ToggleGroup toggleGroup;
		public CharacterPicker cpuCharacterPicker;

		public void UpdateCPUMarkerImage()
		{
			throw new NotImplementedException("gap");
		}
	}
}
