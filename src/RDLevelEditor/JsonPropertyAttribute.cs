/*
 * Tags a property or field with a key, a label key and an enabledIf string. Both constructors keep
 * only those three, and the second one always sets the key to an empty string.
 */
using System;
using Newtonsoft.Json;

namespace RDLevelEditor
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonPropertyAttribute : Attribute
	{
		public string key;
		public string labelKey;
		public string enabledIf;

		/// <summary>
		/// Function is another name for enabledIf, so setting either one changes the other.
		/// </summary>
		public string Function { get => enabledIf; set => enabledIf = value; }
		public NullValueHandling NullValueHandling { get; set; }

		public JsonPropertyAttribute(string key = "", string unit = "", string labelKey = null, string tooltipKey = "", bool hidden = false, bool saved = true, string enabledIf = null)
		{
			this.key = key;
			this.labelKey = labelKey;
			this.enabledIf = enabledIf;
		}

		public JsonPropertyAttribute(bool saved, bool hidden, bool showInInspector, string enabledIf = null, string labelKey = null)
		{
			key = "";
			this.labelKey = labelKey;
			this.enabledIf = enabledIf;
		}
	}
}
