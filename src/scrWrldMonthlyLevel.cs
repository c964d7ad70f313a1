/*
 * Loads the scnLogo scene when TransitionFromQuitToIntroScene is called.
 */
using UnityEngine;

public class scrWrldMonthlyLevel : MonoBehaviour
{
	public void TransitionFromQuitToIntroScene()
	{
		scnBase.GoToScene(Scenes.scnLogo);
	}
}
