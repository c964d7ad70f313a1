using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RDLevelEditor
{
	public abstract class Conditional
	{
		public int id;
		public string tag;
		public string description;

		protected Conditional(int id)
		{
			this.id = id;
		}

		public abstract ConditionalType type { get; }

		public ConditionalInfo info => GC.conditionalsInfo[type.ToString()];

		public override string ToString() => RDString.Get("enum.ConditionalType." + type);

		public Conditional CopyWithId(int id)
		{
			var copy = (Conditional)MemberwiseClone();
			copy.id = id;
			return copy;
		}

		private IEnumerable<FieldInfo> encodedFields => typeof(Conditional).GetFields().Concat(GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

		/// <summary>
		/// Makes the Conditional_ class the "type" key names, with the "id" key, and sets the other fields from their
		/// keys. An unknown type or a missing key throws.
		/// </summary>
		public static Conditional Decode(Dictionary<string, object> dict)
		{
			Type conditionalType = Type.GetType("RDLevelEditor.Conditional_" + (string)dict["type"]);
			var conditional = (Conditional)Activator.CreateInstance(conditionalType, Convert.ToInt32(dict["id"]));
			foreach (FieldInfo field in conditional.encodedFields)
			{
				if (dict.TryGetValue(field.Name, out object value))
				{
					field.SetValue(conditional, RDEditorUtils.DecodeValue(field.FieldType, value));
				}
			}
			return conditional;
		}

		/// <summary>
		/// "type", then id, tag, description and the subclass fields, each pair followed by ", ".
		/// </summary>
		public string Encode()
		{
			string text = RDEditorUtils.EncodeString("type", type.ToString(), false);
			foreach (FieldInfo field in encodedFields)
			{
				text += RDEditorUtils.EncodeKeyValue(field.Name, RDEditorUtils.EncodeValue(field.GetValue(this)), false);
			}
			return text;
		}
	}
}
