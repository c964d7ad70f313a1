namespace UnityEngine.UI
{
	/// <summary>
	/// The Text counterpart of LetterMovementTMP: marks the text's mesh for a rebuild so the controller's offsets apply.
	/// </summary>
	public class LetterMovement : MonoBehaviour
	{
		public void UpdateGraphic()
		{
			GetComponent<Graphic>().SetVerticesDirty();
		}
	}
}
