using System;
using UnityEngine;

public class scrPasteToRenderTex : MonoBehaviour
{
	public void Reset()
	{
		throw new NotImplementedException("gap");
	}
}
