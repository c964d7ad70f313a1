using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	/// <summary>
	/// A conditional's row: highlighted while attached to the event, with the negative icon while negated.
	/// </summary>
	public class ConditionalButton : MonoBehaviour
	{
		public Image background;
		public Image icon;
		public GameObject negativeIcon;
		public Text conditionalName;
		public Button conditional;
		public RDEventTrigger eventTrigger;
		public int conditionId;
		public Color selectedColor = new Color(0.35f, 0.75f, 1f);
		bool selected;

		public bool Selected
		{
			get => selected;
			set
			{
				selected = value;
				background.color = value ? selectedColor : Color.white;
			}
		}

		public bool Negated
		{
			get => negativeIcon.activeSelf;
			set => negativeIcon.SetActive(value);
		}
	}
}
