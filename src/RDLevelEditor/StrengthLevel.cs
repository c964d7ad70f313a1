namespace RDLevelEditor
{
	/// <summary>
	/// Three strength levels: Low, the zero default, then Medium and High.
	/// </summary>
	public enum StrengthLevel
	{
		Low,
		Medium,
		High
	}
}
