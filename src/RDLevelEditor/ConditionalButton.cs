using UnityEngine;
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class ConditionalButton : MonoBehaviour
	{
		public Image background;
		public Image icon;
		public GameObject negativeIcon;
		public Text conditionalName;
		public Button conditional;
		public RDEventTrigger eventTrigger;
		public int conditionId;

		public bool Selected { get; set; }
		public bool Negated { get; set; }
	}
}
