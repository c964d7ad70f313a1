using System;
using System.Collections.Generic;
using UnityEngine;

namespace RDLevelEditor
{
	public class RDPublishPopup : MonoBehaviour
	{
		public OggEncoder oggEncoder;

		public static string[] GetFilesForLevel(string levelPath, ref List<string> songSprites)
		{
			throw new NotImplementedException("gap");
		}
	}
}
