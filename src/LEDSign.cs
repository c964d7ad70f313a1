using System;
using UnityEngine;

public class LEDSign : MonoBehaviour
{
	public static string status;
	public static bool showMarginError;

	public void Show(string key, bool localize)
	{
		throw new NotImplementedException("gap");
	}

	public void SetStatusText(string text, string key, float duration, bool narrate)
	{
		throw new NotImplementedException("gap");
	}
}
