using System;
using UnityEngine;

public class RDManyEyes : MonoBehaviour
{
	public GameObject eyePrefab;

	public GameObject eyeSmallPrefab;

	public EdegaEye[] eyes;

	public float scrollAngle;

	public float scrollAmount;

	public void Setup(bool small)
	{
		throw new NotImplementedException("gap");
	}
}
