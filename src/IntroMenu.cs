/*
 * A component exposing the Text element that shows the intro tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroMenu : MonoBehaviour
{
	public Text tip;
}
