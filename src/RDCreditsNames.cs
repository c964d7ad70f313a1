using System;
using UnityEngine;

public class RDCreditsNames : MonoBehaviour
{
	public GameObject winston;
	public GameObject hafiz;
	public GameObject giacomo;
	public GameObject ashley;
	public GameObject alberto;

	public void ShowThis(GameObject name)
	{
		throw new NotImplementedException("gap");
	}

	public void HideAll()
	{
		throw new NotImplementedException("gap");
	}
}
