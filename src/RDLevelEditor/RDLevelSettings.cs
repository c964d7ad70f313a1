using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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

		/// <summary>
		/// Each field is read from the key of its name when the key is there.
		/// </summary>
		public void Decode(Dictionary<string, object> dict)
		{
			foreach (FieldInfo field in GetType().GetFields())
			{
				if (dict.TryGetValue(field.Name, out object value))
				{
					field.SetValue(this, RDEditorUtils.DecodeValue(field.FieldType, value));
				}
			}
		}

		/// <summary>
		/// The fields that are set, as "key": value pairs one level deeper than the current indentation, one to a line
		/// with newLine or else all on one line, ending with a line break. The version written is the current one,
		/// since the events were read into the current format.
		/// </summary>
		public string Encode(bool newLine)
		{
			string indentation = new string('\t', RDEditorUtils.IndentationLevel + 1);
			IEnumerable<string> pairs = from field in GetType().GetFields()
				let value = field.Name == nameof(version) ? RDLevelData.currentVersion : field.GetValue(this)
				where value != null
				select RDEditorUtils.EncodeKeyValue(field.Name, RDEditorUtils.EncodeValue(value), true);
			return indentation + string.Join(newLine ? "," + Environment.NewLine + indentation : ", ", pairs) + Environment.NewLine;
		}
	}
}
