/*
 * A component exposing a serialized array of scrBeatbox references.
 */
using UnityEngine;

public class ClassicRowController : MonoBehaviour
{
	public scrBeatbox[] beatboxes;
}
