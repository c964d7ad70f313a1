using UnityEngine.UI;

namespace RDLevelEditor
{
	public partial class InspectorPanel_CallCustomMethod
	{
		public MethodAutocompleteUI methodAutocomplete;

		/// <summary>
		/// The method name field suggests the methods it can call as it is typed.
		/// </summary>
		void Start()
		{
			InputField field = ((PropertyControl_InputField)properties.Find(p => p.name == "methodName").control).inputField;
			field.onValueChanged.AddListener(text => methodAutocomplete.Search(field, text));
		}
	}
}
