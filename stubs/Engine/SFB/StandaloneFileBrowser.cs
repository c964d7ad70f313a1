// Stand-in for SFB (StandaloneFileBrowser, ExtensionFilter): the file dialogs answer with the player's --open / --save path, or nothing as when cancelled.
using UnityEngine;

namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public class StandaloneFileBrowser
	{
		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			return string.IsNullOrEmpty(FileDialogAnswers.openPath) ? new string[0] : new[] { FileDialogAnswers.openPath };
		}

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			return FileDialogAnswers.savePath ?? "";
		}
	}
}
