using System;
using UnityEngine;

public class SubdivisionSpotlightController : MonoBehaviour
{
	public void Init(RowEntity rowEntity)
	{
		throw new NotImplementedException("gap");
	}

	public void DoSubdiv(int bar, float beat, int subdivisions)
	{
		throw new NotImplementedException("gap");
	}

	public void AdvanceSubdiv(int bar, float beat, int subdivIndex)
	{
		throw new NotImplementedException("gap");
	}
}
