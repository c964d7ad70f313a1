/*
 * A Unity InputField that adds one flag, isNullableField, for code that reads it.
 */
using UnityEngine.UI;

namespace RDLevelEditor
{
	public class RDInputField : InputField
	{
		public bool isNullableField;
	}
}
