using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an error on its canvas and keeps its report, one file to each error of the run, in the errors folder.
/// </summary>
public class ErrorCanvas : MonoBehaviour
{
	public static string ErrorDirectoryPath => Path.Combine(Persistence.DataPath, "Errors");

	public Text text;

	private static readonly HashSet<string> reported = new HashSet<string>();

	public void StartErrorProcess(string text)
	{
		this.text.text = text;
		if (!reported.Add(text))
		{
			return;
		}
		Directory.CreateDirectory(ErrorDirectoryPath);
		File.WriteAllText(Path.Combine(ErrorDirectoryPath, $"error{Directory.GetFiles(ErrorDirectoryPath).Length + 1}.txt"), text);
	}
}
