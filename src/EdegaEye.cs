using System;
using DG.Tweening;
using UnityEngine;

public class EdegaEye : MonoBehaviour
{
	public Transform targetTransform;
	public bool closed;
	public Vector3 position;

	public Tween DoBlink(bool close)
	{
		throw new NotImplementedException("gap");
	}

	public void ToggleBlink()
	{
		throw new NotImplementedException("gap");
	}
}
