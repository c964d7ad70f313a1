using System;
using System.Collections.Generic;

namespace RDLevelEditor
{
	public class RDLevelSettings
	{
		public int version;
		public string[] mods;
		public string customClass;
		public bool createRowsManually;
		public FirstBeatBehavior firstBeatBehavior;
		public string inkFile;
		public MultiplayerAppearance multiplayerAppearance;
		public string[] rankDescription;
		public float[] rankLowerBounds;

		public RDLevelSettings(int version)
		{
			this.version = version;
		}

		public void Decode(Dictionary<string, object> dict)
		{
			throw new NotImplementedException("gap");
		}

		public string Encode(bool newLine)
		{
			throw new NotImplementedException("gap");
		}
	}
}
