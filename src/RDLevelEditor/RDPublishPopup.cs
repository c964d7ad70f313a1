using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RDLevelEditor
{
	public class RDPublishPopup : MonoBehaviour
	{
		public OggEncoder oggEncoder;

		/// <summary>
		/// The level file's name first, then every file of its folder that the level names (songs, sounds, images, and a
		/// custom character's png and json).
		/// </summary>
		public static string[] GetFilesForLevel(string levelPath, ref List<string> songSprites)
		{
			string folder = Path.GetDirectoryName(levelPath);
			var files = new List<string> { Path.GetFileName(levelPath) };
			void Add(string name)
			{
				if (!string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidPathChars()) < 0 && !files.Contains(name) && File.Exists(Path.Combine(folder, name)))
				{
					files.Add(name);
				}
			}
			void Walk(object value)
			{
				switch (value)
				{
					case string text:
						Add(text);
						if (text.StartsWith("custom:"))
						{
							Add(text.Substring(7) + ".png");
							Add(text.Substring(7) + ".json");
						}
						break;
					case Dictionary<string, object> dict:
						foreach (object item in dict.Values)
							Walk(item);
						break;
					case List<object> list:
						foreach (object item in list)
							Walk(item);
						break;
				}
			}
			// A level not saved yet has no file, so it names no other files.
			if (File.Exists(levelPath))
			{
				Walk(Json.Deserialize(File.ReadAllText(levelPath)));
			}
			return files.ToArray();
		}
	}
}
