using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class RowAndPlayer : MonoBehaviour
	{
		public Text text;
		public ToggleGroup toggleGroup;
		public CharacterPicker cpuCharacterPicker;
		public Image cpuMarkerImage;
		public RectTransform cpuLabelTrans;

		/// <summary>
		/// As the row panel's marker: the picked CPU character's first marker frame, a missing one leaving the old sprite;
		/// the label 20 units left of every marker but BlankCPU.
		/// </summary>
		public void UpdateCPUMarkerImage()
		{
			if (RowEntity.markersDict.TryGetValue(cpuCharacterPicker.character + "1", out Sprite sprite))
			{
				cpuMarkerImage.sprite = sprite;
				cpuMarkerImage.rectTransform.sizeDelta = sprite.rect.size;
			}
			cpuLabelTrans.offsetMax = cpuLabelTrans.offsetMax.WithX(cpuCharacterPicker.character != Character.BlankCPU ? -20 : 0);
		}
	}
}
