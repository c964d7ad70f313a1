/*
 * A MonoBehaviour that exposes a single UI Image field named background.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimulateWD : MonoBehaviour
{
	public Image background;
}
