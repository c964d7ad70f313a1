/*
 * Shows or hides all the spiral particle systems at once by activating or deactivating each one's
 * GameObject.
 */
using UnityEngine;

public class scrCareLessParticles : MonoBehaviour
{
	public Transform spiralTrans;

	public ParticleSystem[] spiralSystems;

	public void ToggleAllSystemsActive(bool active)
	{
		foreach (ParticleSystem system in spiralSystems)
		{
			system.gameObject.SetActive(active);
		}
	}
}
