namespace RDLevelEditor
{
	/// <summary>
	/// The four corners' positions as pairs of numbers; each corner typed is used.
	/// </summary>
	public class PropertyControl_SetRoomPerspective : PropertyControl_InputField
	{
		public bool[] positionPickersUsed = { true, true, true, true };
	}
}
