/*
 * Forwards Show to the editor instance's ShowOttoHeart, so a UI event can call it.
 */
using UnityEngine;

public class ShowOttoHeart : MonoBehaviour
{
	public void Show()
	{
		RDLevelEditor.scnEditor.instance.ShowOttoHeart();
	}
}
