namespace RDLevelEditor
{
	/// <summary>
	/// No controls of its own.
	/// </summary>
	public partial class InspectorPanel_CallCustomMethod : InspectorPanel
	{
	}
}
