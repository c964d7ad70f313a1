using System;
using UnityEngine;
using UnityEngine.UI;

public class RDStringToUIText : MonoBehaviour
{
	public string key;

	public static void Apply(Text text)
	{
		throw new NotImplementedException("gap");
	}

	public static void Apply(TextMesh textMesh, bool flash)
	{
		throw new NotImplementedException("gap");
	}
}
