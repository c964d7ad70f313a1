using UnityEngine;

/// <summary>
/// Keeps a reference to one window object in the scene, nothing more.
/// </summary>
public class RDBoyWard : MonoBehaviour
{
	public GameObject windowGirl;
}
