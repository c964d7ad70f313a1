using System;
using UnityEngine;

public class ErrorCanvas : MonoBehaviour
{
	public static string ErrorDirectoryPath => throw new NotImplementedException("gap");

	public void StartErrorProcess(string text)
	{
		throw new NotImplementedException("gap");
	}
}
